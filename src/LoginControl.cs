/*
 * Drives the login flow of the login screen: an HTTP CGI login, an optional nickname step for new
 * players, a game-server login, then the lobby or a return to a running round. Requests go out
 * through LoginModel, and its delegate callbacks arrive at the methods tagged MVCModelSink whose
 * Name matches the model's field. GameStateCenter's state picks the step where Login starts. The
 * view is driven through the public delegate fields. Failures retry with a doubling delay and
 * per-stage counters, and once a limit is reached a timeout event is dispatched and the waiting UI
 * is shown again.
 */
using UnityEngine;
using TCPConnect;
using FrontierSvr;
using Lockstep;

public class LoginControl : BaseControl, IControl 
{
	/// <summary>
	/// Failed CGI logins tolerated: the first failure retries after 2 seconds, the second
	/// dispatches the timeout and resets the counter and delay.
	/// </summary>
	const int nMaxCGIReloginTimes = 2;
	int nCurrentCGIReloginTimes = 0;
	float fCGIReloginDelay = 1;

	/// <summary>
	/// Failed game-server logins tolerated before the timeout event is dispatched; the counter and
	/// delay reset when that happens.
	/// </summary>
	const int nMaxReloginGameSvrTimes = 3;
	public int nCurrentReloginGameSvrTimes = 0;
	float fReloginGameSvrDelay = 1;
	/// <summary>
	/// Raised with the error text when a nickname is rejected, either by the local length check or
	/// by the change-name request.
	/// </summary>
	public delegate void OnNameInvalid(string strError);
	public OnNameInvalid onNameInvalid;

	public delegate void OnShowChangeNameUI();
	public OnShowChangeNameUI onShowChangeNameUI;

	public delegate void OnShowLoadingUI();
	public OnShowLoadingUI onShowLoadingUI;

	public delegate void OnShowWaitingUI();
	public OnShowWaitingUI onShowWaitingUI;

	/// <summary>
	/// Server index and, with strSpecialID, the special ID from the last Login call, kept so that
	/// timed retries and server-close recovery repeat the same request.
	/// </summary>
	int nSpecialSvrID = -1;
	public void Initial () 
	{
		LinkModel<LoginModel>();

		EnterUI();
	}

	public void ChangeName(string name)
	{
		// Names must be 1 to 14 UTF-16 chars; a local failure is reported through the same handler
		// as a server rejection, so the view shows both the same way.
		if(string.IsNullOrEmpty(name) || name.Length > 14)
		{
			OnCGIChangeNameResult(false, "昵称长度非法");
			return;
		}

		LoginModel model = GetModel<LoginModel>();
		if(model != null)
		{
			model.ReqCGIChangeName(name);
		}
	}
	string strSpecialID;

	/// <summary>
	/// Server-close recoveries tolerated; only ResetReloginState clears this, so it keeps counting
	/// across retries until a login succeeds or the waiting UI is shown.
	/// </summary>
	const int nMaxChangeGameSvrTimes = 3;
	public int nCurrentChangeGameSvrTimes = 0;
	public void Login(string specialID, int iServerIndex)
	{
		strSpecialID = specialID;
		nSpecialSvrID = iServerIndex;
		GameStateCenter gsCenter = GameStateCenter.Instance;
		LoginModel model = GetModel<LoginModel>();
		if(gsCenter != null && model != null)
		{
			// CGINotLogin starts from the HTTP step; GameSvrNotLogin skips it and reuses the
			// session already stored in GameStateCenter.
			if(gsCenter.enumGameState == GameStateCenter.GameState.enumGameState_CGINotLogin)
			{
				model.ReqCGILogin(specialID, iServerIndex);
			}
			else if(gsCenter.enumGameState == GameStateCenter.GameState.enumGameState_GameSvrNotLogin)
			{
				LoginGameSvr();
			}
			else
			{
				Log.Debug("[Login]Error state!");
			}
		}
	}
	[MVCModelSink(Name="onLoginReqResult")]
	public void OnLoginResult(bool bResult, string strError)
	{
		if(bResult)
		{
			GameStateCenter gsCenter = GameStateCenter.Instance;
			if(gsCenter != null)
			{
                gsCenter.enumGameState = GameStateCenter.GameState.enumGameState_FinishLogin;
				// LoginModel stores ullRoundID before raising this callback; a nonzero value sends
				// the player back into that round instead of to the lobby.
				if(gsCenter.ullRoundID != 0) 
				{
					ReJoinRound();
				}
				else
				{
					GotoLobby ();
				}
			}

			ResetReloginState();
		}
		else
		{
			Log.Debug("[OnLoginResult]" + strError);
			nCurrentReloginGameSvrTimes ++;
            if (nCurrentReloginGameSvrTimes >= nMaxReloginGameSvrTimes)
			{
				nCurrentReloginGameSvrTimes = 0;
				fReloginGameSvrDelay = 1;
                Lockstep.EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)MVCEventDispatcher.EventType.ET_ReqLoginGameSvr_TimeOut, "登陆超时");
				if(onShowWaitingUI != null)
				{
					onShowWaitingUI();
				}
			}
			else
			{
				// With the delay starting at 1, the first failure retries after 2 seconds, the
				// second after 4, and the third reaches the limit.
				fReloginGameSvrDelay *= 2;
				VPTimer.In(fReloginGameSvrDelay, ()=>{
					Login(strSpecialID, nSpecialSvrID);
				});
			}
		}
	}

	[MVCModelSink(Name="onCGILoginReqResult")]
	public void OnCGILoginResult(LoginModel.MVCCGILoginResult Result, string strError)
	{
		if(Result == LoginModel.MVCCGILoginResult.MVCCGI_Login_Success)
		{
			GameStateCenter gsCenter = GameStateCenter.Instance;
			if(gsCenter != null)
			{
				// New players must pick a nickname first; the game-server login then starts from
				// OnCGIChangeNameResult once the name is accepted.
				if(gsCenter.isNewPlayer)
				{
					if(onShowChangeNameUI != null)
					{
						onShowChangeNameUI();
					}
					else
					{
						Log.Debug("[OnCGILoginResult] ui does not impl change name interface. this may block the program");
					}
				}
				else
				{
					LoginGameSvr ();
				}
				
			}
		}
		else if(Result == LoginModel.MVCCGILoginResult.MVCCGI_Login_OldVersion)
		{
			LoginModel model = GetModel<LoginModel>();
			if(model != null)
			{
				// LoginModel stored this URL when the CGI reported an outdated client; confirming
				// the tip opens it and quits the application.
				string url = model.GetNewVersionURL();
				string strNew = "有新版本,请点击确定,将为您跳转至下载链接";
				MVCNotifyShowTipsWithCallback stTips = new MVCNotifyShowTipsWithCallback();
				stTips.strTips = strNew;
				stTips.callback = delegate() {
					Application.OpenURL(url);
					Application.Quit();
				};
				MVCEventDispatcher.Instance.DispatchEvent((int)MVCEventDispatcher.EventType.ET_ShowTips, stTips);
			}
		}
		else
		{
			Log.Debug("[OnCGILoginResult]" + strError);
            nCurrentCGIReloginTimes++;

            if (nCurrentCGIReloginTimes >= nMaxCGIReloginTimes)
			{
				nCurrentCGIReloginTimes = 0;
				fCGIReloginDelay = 1;
                Lockstep.EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)MVCEventDispatcher.EventType.ET_ReqLoginGameSvr_TimeOut, "CGI登陆超时");
				if(onShowWaitingUI != null)
				{
					onShowWaitingUI();
				}
			}
			else
			{
				fCGIReloginDelay *= 2;
				VPTimer.In(fCGIReloginDelay, ()=>{
					Login(strSpecialID, nSpecialSvrID);
				});
			}
		}
	}

	[MVCModelSink(Name="onCGIChangeNameReqResult")]
	public void OnCGIChangeNameResult(bool bResult, string strError)
	{
		if(bResult)
		{
			// An accepted name continues straight to the game-server login.
			LoginGameSvr();
		}
		else
		{
			if(onNameInvalid != null)
				onNameInvalid(strError);
		}
	}
		
	void ReJoinRound()
	{
		Log.Debug ("[LoginControl]try to rejoin round");
		ControlContainer controlContainer = ControlContainer.Instance;
		if(controlContainer != null)
		{
		LobbyControl control = controlContainer.GetControl<LobbyControl>(false);
		if(control != null )
		{
			control.StartQueue(-1);
			}
		}
	}

	void LoginGameSvr()
	{
		ControlContainer controlContainer = ControlContainer.Instance;
		if(controlContainer != null)
		{
			controlContainer.GetControl<ConnectionControl>(false);
		}

		LoginModel model = GetModel<LoginModel>();
		if(model != null)
		{
			model.ReqLogin();
		}
	}

	void GotoLobby()
	{
		if(GameStateCenter.Instance != null)
			GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_InLobby;

		// The scene load runs one second after the state change.
		VPTimer.In(1.0f, ()=>{ 
			ResourcesManager.LoadScene("LobbyScene");
		});
	}

	[MVCModelSink(Name="onServerIsGoingToClose")]
	public void OnServerIsGoingToClose()
	{
        // Forcing CGINotLogin makes the following Login call redo the HTTP step, so the server
        // address is fetched again.
        GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_CGINotLogin;
        nCurrentChangeGameSvrTimes++;

        // The first two closures retry at once with fresh failure counters; the third dispatches
        // the maintenance message, and ShowWaitingUI then clears every counter.
        if (nCurrentChangeGameSvrTimes < nMaxChangeGameSvrTimes)
		{
			ResetLoginFailedState();
			Login(strSpecialID, nSpecialSvrID);
		}
		else
		{
			EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)MVCEventDispatcher.EventType.ET_ReqLoginGameSvr_TimeOut, "服务器维护，请稍后重试");
			ShowWaitingUI();
		}
	}

	/// <summary>
	/// Clears only the failure counts; the backoff delays and the server-close count are kept.
	/// </summary>
	void ResetLoginFailedState()
	{
		nCurrentCGIReloginTimes = 0;
		nCurrentReloginGameSvrTimes = 0;
	}

	void ResetReloginState()
	{
		nCurrentCGIReloginTimes = 0;
		nCurrentReloginGameSvrTimes = 0;
		nCurrentChangeGameSvrTimes = 0;
		fCGIReloginDelay = 1;
		fReloginGameSvrDelay = 1;
	}

	void ShowWaitingUI()
	{
		ResetReloginState();
		if(onShowWaitingUI != null)
		{
			onShowWaitingUI();
		}
	}

	public void WakeUpView()
	{
		WakeUpUI (this);
	}
}
