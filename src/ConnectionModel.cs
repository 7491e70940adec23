/*
 * Wraps the shared TCP connection manager and two protocols: hello (id 33907) as a heartbeat and
 * logout (id 33902). Connect failure, timeout and success are all reported through onConnectResult
 * as a bool, and a lost connection through onConnectLostCallback. These delegate fields carry the
 * same names as the MVCModelSink names on ConnectionControl. A failed hello starts a logout, and
 * its response then disconnects and reports the connection as lost.
 */
using FrontierSvr;

public class ConnectionModel : BaseProtocalModel, IModel
{
    public OnConnectResult onConnectResult;
    public OnConnectLostCallback onConnectLostCallback;
    public delegate void OnConnectResult(bool bResult);
    public delegate void OnConnectLostCallback();

    /// <summary>
    /// With the limit at 1, the first failed hello already starts a logout.
    /// </summary>
    private int nMaxContinueHelloFailedCount = 1;
    private int nCurrentHeolloFailedCount = 0;
    bool bInQuitFlow = false;
    public void Initial()
    {
        Log.Debug("[ConnectionModel]Initial");
        // Each request/response pair is registered under its protocol id together with the handler
        // for the response.
        RegistProtocal<CReqHelloXGame, CRspHelloXGame>(33907, OnHelloResult);
        RegistProtocal<CReqLogoutXGame, CRspLogoutXGame>(33902, OnLogoutResult);

        TCPConnect.ConnectMgr tcpMgr = TCPConnect.ConnectMgr.Instance;
        if (tcpMgr != null)
        {
            // These assignments replace any handlers already set on the shared manager.
            tcpMgr.onConnectFail = OnConnectFailed;
            tcpMgr.onConnectSucceed = OnConnectSucceed;
            tcpMgr.onConnectTimeOut = OnConnectTimeout;
            tcpMgr.onConnectLost = OnConnectLost;
        }
    }

    public void OnConnectFailed()
    {
        Log.Debug("[Connection]OnConnectFailed");

        if (onConnectResult != null)
        {
            onConnectResult.Invoke(false);
        }
    }

    public void OnConnectSucceed()
    {
        Log.Debug("[Connection]OnConnectSucceed");
        if (onConnectResult != null)
        {
            onConnectResult.Invoke(true);
        }
    }

    public void OnConnectTimeout()
    {
        Log.Debug("[Connection]OnConnectTimeout");
        if (onConnectResult != null)
        {
            onConnectResult.Invoke(false);
        }
    }

    public void OnConnectLost()
    {
        // The quit flag is cleared so a later logout response does not disconnect again.
        bInQuitFlow = false;
        Log.Debug("[Connection]OnConnectLost");
        if (onConnectLostCallback != null)
        {
            onConnectLostCallback.Invoke();
        }
    }

    public void Breath()
    {
        Log.Debug("Hello Breath");
        CReqHelloXGame reqHello = new CReqHelloXGame();
        reqHello.nHelloDataLen = 0;
        // The hello carries no data: a zero length and an empty array.
        reqHello.szHelloData = new sbyte[0] { };
        InnerSend(33907, reqHello);
    }

    public void OnHelloResult(TCPConnect.ProtocalResult result, string strError, CRspHelloXGame msgParam)
    {
        if (result == TCPConnect.ProtocalResult.Protocal_Succeed)
        {
            Log.Debug("Hello OK");
            nCurrentHeolloFailedCount = 0;
        }
        else
        {
            Log.Debug("Hello Failed" + strError);
            nCurrentHeolloFailedCount++;
            // Equality with the limit, then a reset, so a logout is started once per run of
            // failures that reaches the limit.
            if (nCurrentHeolloFailedCount == nMaxContinueHelloFailedCount)
            {
                nCurrentHeolloFailedCount = 0;
                Log.Debug("Hello Failed too many times. try to finish this connect"+ strError);
                LogoutNormal();
            }
        }
    }

    public void Connect()
    {
        Log.Debug("[ConnectionModel]Connecting.....");
		GameStateCenter gsCenter = GameStateCenter.Instance;

		TCPConnect.ConnectMgr tcpMgr = TCPConnect.ConnectMgr.Instance;
		// If either singleton is missing, nothing is attempted and no result callback fires.
		if (tcpMgr != null && gsCenter != null)
        {
			Log.Debug("[ConnectionModel]Connecting....." +gsCenter.gameSvrIP+ ":"+ gsCenter.gameSvrPort);
			tcpMgr.ConnectSvr(gsCenter.gameSvrIP, gsCenter.gameSvrPort);
        }
    }
    public void DisConnect()
    {
        Log.Debug("[ConnectionModel]Disconnecting.....");
        TCPConnect.ConnectMgr tcpMgr = TCPConnect.ConnectMgr.Instance;
        if (tcpMgr != null)
        {
            tcpMgr.DisconnectSvr();
        }
    }

    public void OnLogoutResult(TCPConnect.ProtocalResult result, string strError, CRspLogoutXGame msgParam)
    {
        if (result == TCPConnect.ProtocalResult.Protocal_Succeed)
        {
            Log.Debug("Logout OK");
        }
        else
        {
            Log.Debug("Logout Failed"+ strError);
        }
        // Only a logout started by LogoutNormal tears the connection down. It disconnects and then
        // reports the loss, which clears the flag and lets the control decide whether to
        // reconnect.
        if (bInQuitFlow)
        {
            DisConnect();
            OnConnectLost();
        }
    }

    public void LogoutNormal()
    {
        // The flag is set before sending, so OnLogoutResult knows this logout should end the
        // connection.
        bInQuitFlow = true;
        Log.Debug("LogoutNormal");
        CReqLogoutXGame reqLogout = new CReqLogoutXGame();
        reqLogout.chLogoutReason = 1;
        InnerSend(33902, reqLogout);
    }
}
