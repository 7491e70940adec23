/*
 * Sends the login requests and turns their replies into callbacks for LoginControl. ReqCGILogin
 * issues an HTTP GET, and its reply fills GameStateCenter with the account, session key and
 * game-server address. ReqLogin then sends message 33901 with that session, and OnLoginResult,
 * registered for the message in Initial, sorts the reply. ReqCGIChangeName sets a nickname in
 * between for new players. Outcomes are reported through the public delegate fields at the end of
 * the class.
 */
using UnityEngine;
using TCPConnect;
using FrontierSvr;
using System;
using System.Text;
using System.Text.RegularExpressions;
using Lockstep;

public class LoginModel : BaseProtocalModel, IModel 
{
	/// <summary>
	/// Sent both in the CGI query strings and in the client info of the game-server login.
	/// </summary>
	int accountType = 5;
	int clientType = 64;
	/// <summary>
	/// Seconds to wait before ReqLogin is resent when the server replies with result 3390118.
	/// </summary>
	float timeWaitRelayStart = 5.0f;

	/// <summary>
	/// Read once, when the model is created; ReqLogin and FillClientInfo read
	/// GameStateCenter.Instance directly instead.
	/// </summary>
	GameStateCenter gameStateCenter = GameStateCenter.Instance; 

	string strNewVersionURL = string.Empty;

	FrontierSvr.TClientInfo _ClientInfo = new FrontierSvr.TClientInfo();

    string CGILoginURL = "/cgi-bin/CommonMobileCGI/TaptapLogin";
		
	string CGIChangeNameURL = "/cgi-bin/CommonMobileCGI/IOGameRegister";
	string staticSvrIP;
	int staticSvrPort;
	int staticSvrID;

	public void Initial () 
	{
		// Ties the request and reply types to message ID 33901, so the reply reaches
		// OnLoginResult.
		this.RegistProtocal<CReqLoginXGame, CRspLoginXGame>(33901, OnLoginResult);
	}

	public void OnLoginResult(TCPConnect.ProtocalResult result, string strError, FrontierSvr.CRspLoginXGame msgParam)
	{
		// A transport-level failure is reported as a login failure, which the control retries with
		// backoff.
		if(result != TCPConnect.ProtocalResult.Protocal_Succeed)
		{
			Log.Debug("[OnLoginResult]Login Failed " + result.ToString() + ":" + strError);
			if(onLoginReqResult != null)
			{
				onLoginReqResult(false, result.ToString() + ":" + strError);
			}
		}
		else
		{
			// Zero is success: the player ID and round ID are stored before the callback, so
			// LoginControl can read ullRoundID to choose between rejoining and the lobby.
			if(msgParam.iResultID == 0)
			{
				if(gameStateCenter != null)
				{
					gameStateCenter.iPlayerID = msgParam.iPlayerID;
					gameStateCenter.enumGameState = GameStateCenter.GameState.enumGameState_InLobby;
					gameStateCenter.ullRoundID = msgParam.ullRoundID;
					Log.Debug("[OnLoginResult]iPlayerID:" + msgParam.iPlayerID);
				}

				if(onLoginReqResult != null)
				{
					onLoginReqResult(true, string.Empty);
				}
			}
			else if(msgParam.iResultID == 3390118)
			{
				Log.Debug("因为是服务器正在启动，5s后重试");
				VPTimer.In(timeWaitRelayStart, ()=>{
					ReqLogin();
				});
			}
			else if(msgParam.iResultID == 3390113 ||
				msgParam.iResultID == 3390119)
			{
				Log.Debug("服务器即将关闭");
				if(onServerIsGoingToClose != null)
				{
					onServerIsGoingToClose();
				}
			}
			else if(onLoginReqResult != null)
			{
				onLoginReqResult(false, msgParam.iResultID.ToString() + ":" + Utils.ToStringEx(msgParam.szResultStr));
			}
		}
	}

	public bool ReqLogin() 
	{
		FrontierSvr.CReqLoginXGame value = new FrontierSvr.CReqLoginXGame();
		GameStateCenter gsStateCenter = GameStateCenter.Instance;
		if(gsStateCenter != null)
		{
			value.dwUin = gsStateCenter.uiMyUIN;
		}
		value.iRequestSource = 0;
		
		FillClientInfo();
		value.stClientInfo = _ClientInfo;

		// The session bytes are the Base64-decoded skey from the CGI reply.
		value.szSession = Utils.ToSBytes(Convert.FromBase64String(GameStateCenter.Instance.skey) );
		value.nSessionLen = (Int16)value.szSession.Length;

		string strLog = "dwUin:" + value.dwUin.ToString() + ";";
		strLog += "iRequestSource:" + value.iRequestSource.ToString() + ";";
		strLog += "nSessionLen:" + value.nSessionLen.ToString() + ";";
		Log.Debug("[ProtocalMgr]ReqLogin:" + strLog);
		
		return InnerSend(33901, value);
	}

	/// <summary>
	/// Refills the shared _ClientInfo on every login request, so nickname, network type and OS are
	/// read fresh each time; each byte field is paired with an Int16 length set from it.
	/// </summary>
	void FillClientInfo()
	{
		_ClientInfo.szNick = Utils.ToSBytes(GameStateCenter.Instance.nickName);
		_ClientInfo.nNickLen = (Int16)_ClientInfo.szNick.Length;

		_ClientInfo.chAge = 18;
		_ClientInfo.chGender = 70;
		
		_ClientInfo.nAccountType = (Int16)accountType;
		_ClientInfo.nClientType = (Int16)clientType;
		_ClientInfo.nNetwork = (Int16)GetNetWorkType();
		
		_ClientInfo.nOperator = 0;
		_ClientInfo.iChannel = 0;
		_ClientInfo.dwClientVersion = getVersion();
		_ClientInfo.szOSVersion = Utils.ToSBytes(UnityEngine.SystemInfo.operatingSystem);
		_ClientInfo.nOSVersionLen = (Int16)_ClientInfo.szOSVersion.Length;

		_ClientInfo.szTerminal = Utils.ToSBytes(string.Empty);
		_ClientInfo.nTerminalLen = (Int16)_ClientInfo.szTerminal.Length;

		_ClientInfo.szOpenID = Utils.ToSBytes(string.Empty);
		_ClientInfo.nOpenIDLen = (Int16)_ClientInfo.szOpenID.Length;

		_ClientInfo.szHeadUrl = Utils.ToSBytes("https://gss0.baidu.com/9fo3dSag_xI4khGko9WTAnF6hhy/zhidao/pic/item/80cb39dbb6fd52660ac60b6fab18972bd50736df.jpg");
		_ClientInfo.nHeadUrlLen = (Int16)_ClientInfo.szHeadUrl.Length;

		string strLog = "szNick:" + GameStateCenter.Instance.nickName + ";";
		strLog += "chAge:" + _ClientInfo.chAge.ToString() + ";";
		strLog += "chGender:" + _ClientInfo.chGender + ";";
		strLog += "nAccountType:" + _ClientInfo.nAccountType;
		Log.Debug("[ProtocalMgr]FillClientInfo:" + strLog);
	}
	/// <summary>
	/// Maps Unity reachability to the protocol enum: carrier data is reported as the 2G type, LAN
	/// as Wifi, and anything else as None.
	/// </summary>
	TCPConnect.NetWorkType GetNetWorkType()
	{
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			return TCPConnect.NetWorkType.enumNetWorkType_2G;
		}
		else if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			return TCPConnect.NetWorkType.enumNetWorkType_Wifi;
		}
		else if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return TCPConnect.NetWorkType.enumNetWorkType_None;
		}

		return TCPConnect.NetWorkType.enumNetWorkType_None;
	}
	/// <summary>
	/// Packs the first three dot-separated parts of Application.version as major&lt;&lt;24 |
	/// minor&lt;&lt;16 | patch, e.g. "1.2.3" gives 16777216 + 131072 + 3 = 16908291; fewer than
	/// three parts gives 0. Minor and patch must stay within 16 bits for the parts to stay apart.
	/// </summary>
	uint getVersion()
	{
		uint uiRet = 0;

		string[] strList = new string[3];
		strList = Application.version.Split('.');
		if(strList.Length >= 3)
		{
			uiRet |= uint.Parse(strList[0]) << 24;
			uiRet |= uint.Parse(strList[1]) << 16;
			uiRet |= uint.Parse(strList[2]);
		}

		return uiRet;
	}
	public void ReqCGILogin(string specialID, int nServerSepcialIndex)
	{
		// The user ID defaults to the Base64 of the device identifier and is replaced by specialID
		// when one is given, such as the debug dropdown's choice.
		string strInput = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(SystemInfo.deviceUniqueIdentifier));
		if(!string.IsNullOrEmpty(specialID))
		{
			strInput = specialID;
		}

		Log.Debug("CGILogin|userid=" + strInput);

		int gameID = 0;
		if(gameStateCenter != null)
		{
			gameID = gameStateCenter.gameID;
		}

		string strURL = CGILoginURL;
		strURL += "?";

		uint uiVersion = getVersion();
		strURL += "userid=" + WWW.EscapeURL(strInput) + "&accounttype=" + accountType + "&clienttype=" + clientType.ToString() +
			"&gameid=" + gameID.ToString() + "&clientversion=" + uiVersion.ToString();
		
		
		// Both branches give env equal to the server index, -1 included.
		if(nServerSepcialIndex != -1)
		{
			strURL += "&env=" + nServerSepcialIndex.ToString();
		}
		else
		{
			strURL += "&env=-1";
		}

		CGI.CGIManager cgiMgr = CGI.CGIManager.Instance;
		if(cgiMgr != null)
		{
			cgiMgr.RunHttpGet<CGI.CGILoginResult>(strURL, OnCGILoginResult);
		}
	}

	public string GetNewVersionURL()
	{
		return strNewVersionURL;
	}

	public void OnCGILoginResult(bool bResult, string strError, CGI.CGILoginResult res)
	{
		if(!bResult)
		{
			if(onCGILoginReqResult != null)
			{
				onCGILoginReqResult(MVCCGILoginResult.MVCCGI_Other_Error, strError);
			}
			return;
		}

		if(res != null)
		{
			// Result 0 is success; the account fields are stored before the callback, so the
			// game-server login that follows can use them.
			if(res.result == 0)
			{
			    gameStateCenter.isNewPlayer = (res.newplayer == 1);
			    try
			    {
				    byte[] bArray = Convert.FromBase64String(res.nick);
				    if(bArray != null)
				    {
					     gameStateCenter.nickName = WWW.UnEscapeURL(Encoding.UTF8.GetString(bArray));
				}
			    }
			    catch{}
			    gameStateCenter.headURL = res.headurl;
				gameStateCenter.uiMyUIN = res.myuin;
				gameStateCenter.coin = res.coin;
				gameStateCenter.exp = res.exp;
				gameStateCenter.skey = res.skey;
				gameStateCenter.enckey = res.enckey;
				gameStateCenter.gameSvrAddr = res.svr_addr;
			    gameStateCenter.ResetIPPool();
				if(onCGILoginReqResult != null)
				{
					// Success is reported only if gameSvrIP, read after ResetIPPool, contains a
					// dotted IPv4 address with each part 0 to 255; otherwise it is reported as an
					// error and retried like one.
					string strPattern = @"((25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))\.){3}(25[0-5]|2[0-4]\d|((1\d{2})|([1-9]?\d)))";
					bool bMatch = Regex.IsMatch(gameStateCenter.gameSvrIP, strPattern);
					if(bMatch)
					{
					    onCGILoginReqResult(MVCCGILoginResult.MVCCGI_Login_Success, string.Empty);
					}
					else
					{
					    onCGILoginReqResult(MVCCGILoginResult.MVCCGI_Other_Error, "invalid ip:"+gameStateCenter.gameSvrIP);
					}
				}
			}
			else if(res.result == 16)
			{
				strNewVersionURL = res.versionurl;
				if(onCGILoginReqResult != null)
				{
					onCGILoginReqResult(MVCCGILoginResult.MVCCGI_Login_OldVersion, res.versiontip);
				}
			}
			else
			{
				if(onCGILoginReqResult != null)
				{
					onCGILoginReqResult(MVCCGILoginResult.MVCCGI_Other_Error, res.resultstr);
				}
			}
		}
		else
		{
			Log.Debug("[CGI]Error!!!! res  or  gameStateCenter is null!!!");
			if(onCGILoginReqResult != null)
			{
				onCGILoginReqResult(MVCCGILoginResult.MVCCGI_Other_Error, "inner error!!");
			}
		}
	}
		
		


	public void ReqCGIChangeName(string newName)
	{
		if(gameStateCenter != null)
		{
			uint uiUin = gameStateCenter.uiMyUIN;
			string strEncode = WWW.EscapeURL(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(newName)));

			string strURL = CGIChangeNameURL;
			strURL += "?";
			int gameID = gameStateCenter.gameID;
			uint uiVersion = getVersion();
			strURL += "uin=" + uiUin.ToString() + "&nick=" + strEncode + "&accounttype=" + accountType.ToString() + "&clienttype="+ clientType.ToString() +
				"&gameid=" + gameID.ToString() + "&clientversion=" + uiVersion.ToString();


			// Kept so the name is stored in GameStateCenter only after the server accepts it.
			_cacheName = newName;

			CGI.CGIManager cgiMgr = CGI.CGIManager.Instance;
			if(cgiMgr != null)
			{
				cgiMgr.RunHttpGet<CGI.NormalResult>(strURL, OnCGIChagneNameResult);
			}
		}
	}
	string _cacheName;
	public void OnCGIChagneNameResult(bool bResult, string strError, CGI.NormalResult res)
	{
		if(!bResult)
		{
			Log.Debug("[CGI] Change Name Failed " + strError);
			if(onCGIChangeNameReqResult != null)
			{
				onCGIChangeNameReqResult (false, "失败请重试");
			}
			return;
		}
		// A nonzero result is a rejection; 9 gets the length message, and other codes are shown
		// with their number.
		if(res != null && res.result != 0)
		{
			Log.Debug("[CGI] Change Name Failed " + res.result.ToString()+":" + res.resultstr);
			if(res.result == 9)
			{
				onCGIChangeNameReqResult(false, "昵称长度非法");
			}
			else
			{
				onCGIChangeNameReqResult(false, "非法昵称:"+ res.result.ToString());
			}
			return;
		}
		if(res != null && gameStateCenter != null)
		{
			if(string.IsNullOrEmpty(_cacheName))
			{
				_cacheName = string.Empty;
			}
			gameStateCenter.nickName = _cacheName;
			if(onCGIChangeNameReqResult != null)
			{
				onCGIChangeNameReqResult(true, string.Empty);
			}
		}
		else
		{
			Log.Debug("[CGI]Error!!!! res  or  gameStateCenter is null!!!");
			if(onCGIChangeNameReqResult != null)
			{
				onCGIChangeNameReqResult (false, "失败请重试");
			}
		}
	}
    /// <summary>
    /// Outcome classes the control acts on: success continues the login, OldVersion shows the
    /// update tip, and Other_Error counts toward the retry limit.
    /// </summary>
    public enum MVCCGILoginResult
    {
        MVCCGI_Login_Success = 0,   //登陆成功
        MVCCGI_Login_OldVersion = 1,    //老版本
        MVCCGI_Other_Error = 2,         //其他错误
    }

	/// <summary>
	/// Each delegate field's name is the Name that a MVCModelSink attribute on LoginControl refers
	/// to.
	/// </summary>
	public delegate void OnLoginReqResult(bool bResult, string strError);
	public OnLoginReqResult onLoginReqResult;

	public delegate void OnCGILoginReqResult(MVCCGILoginResult result, string strError);
	public OnCGILoginReqResult onCGILoginReqResult;

	public delegate void OnCGIChangeNameReqResult(bool bResult, string strError);
	public OnCGIChangeNameReqResult onCGIChangeNameReqResult;

	public delegate void OnServerIsGoingToClose();
	public OnServerIsGoingToClose onServerIsGoingToClose;
}
