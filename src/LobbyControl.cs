/*
 * Drives the lobby's matchmaking between LobbyModel, the view and the relay-server connection,
 * keeping GameStateCenter.enumGameState in step. StartQueue sends a join request through the
 * model. OnJoinRoundReqResult enters a queue state and arms a timeout. OnRealJoinRoundNotify
 * cancels that timeout and connects to the relay servers stored in GameStateCenter, and the
 * network listeners then load MainScene or report failure and fall back to InLobby. Relogin and
 * round-break events go through ReloginGame and ReturnToLobby, which set the state before loading
 * a scene.
 */
using UnityEngine;
using CGI;
using Lockstep;
using FrontierSvr;

public class LobbyControl : BaseControl,IControl
{
    /// <summary>
    /// This class only ever passes false, on each failure or timeout; a successful join is shown by
    /// the MainScene load in OnConnectRelaySvr instead.
    /// </summary>
    public delegate void OnJoinGameResult(bool bResult);

    //投上去的东西
    public OnJoinGameResult onJoinGameResult;
    /// <summary>
    /// Seconds allowed between a successful join request and the real-join notify; with 30, if no
    /// notify has cancelled the timer 30 s after the request succeeded, the join is reported as
    /// timed out.
    /// </summary>
    float fMaxJoinRoundTime = 30;

    /// <summary>
    /// Resolved through GetModel on every access, so it can be null before Initial links the model;
    /// callers check for that.
    /// </summary>
    private LobbyModel _model
    {
        get
        {
            return GetModel<LobbyModel>();
        }
    }

    /// <summary>
    /// Timer handles let a pending VPTimer callback be cancelled; hJoinRountTimer is cancelled when
    /// the real-join notify arrives, and hFinishErrorGameTimer belongs to the 5-second round-over
    /// check.
    /// </summary>
    private VPTimer.Handle hJoinRountTimer = new VPTimer.Handle();
    private VPTimer.Handle hFinishErrorGameTimer = new VPTimer.Handle();
    
    /// <summary>
    /// LinkModel runs first so _model resolves for everything after it; the four network listeners
    /// carry the relay connection result, relogin and round break.
    /// </summary>
    public void Initial()
    {
        LinkModel<LobbyModel>();

        EnterUI();
        EventDispatcher<NetworkEventManager>.Instance.AddEventListener(NetworkEventType.CONNECT_RELAY_SERVER_SUCCEED, OnConnectRelaySvr);
        EventDispatcher<NetworkEventManager>.Instance.AddEventListener(NetworkEventType.CONNECT_RELAY_SERVER_FAILED, OnConnectRelaySvrFailed);
        EventDispatcher<NetworkEventManager>.Instance.AddEventListener(NetworkEventType.REQUIRE_RELOGIN, OnRequireRelogin);
        EventDispatcher<NetworkEventManager>.Instance.AddEventListener(NetworkEventType.ROUND_BREAK, OnRoundBroken);
    }

    /// <summary>
    /// A join is refused while the previous round's result is still pending. In that case the
    /// player gets a notice and the view is told false at once; otherwise the request always uses
    /// enumPLAY_MODE_ALL.
    /// </summary>
    public void StartQueue(int HeroId)
    {
        //如果对局还没有结算出来，就不发送请求（影响因素是回到大厅时对局的状态）
        if (GameStateCenter.Instance.enumGameState == GameStateCenter.GameState.enumGameState_WaitingResult)
        {
            EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.Notify, "正在等待上一局游戏的结算信息,请稍等一会儿");
            if (onJoinGameResult != null)
            {
                onJoinGameResult(false);
            }
        }
        else
        {
            if (_model != null)
            {
                _model.ReqJoinGame(GameStateCenter.XGAMEPLAYMODE.enumPLAY_MODE_ALL, HeroId);
            }
            Log.Debug("[重连ID定位]选择了英雄" + HeroId.ToString());
        }
    }

    /// <summary>
    /// The SettingControl lookup through ControlContainer runs before OnSettingClicked is
    /// dispatched; ShowHonor follows the same order with HonorControl.
    /// </summary>
    public void ShowSetting()
    {
        ControlContainer ctolContainer = ControlContainer.Instance;
        if (ctolContainer != null)
        {
            SettingControl ctolSetting = ctolContainer.GetControl<SettingControl>(false);
        }
        EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.OnSettingClicked);
    }

    public void ShowHonor()
    {
        ControlContainer ctolContainer = ControlContainer.Instance;
        if (ctolContainer != null)
        {
            HonorControl controll = ctolContainer.GetControl<HonorControl>(false);
        }
        EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.OnHonorClicked);
    }

    [MVCModelSink(Name="onNickNameChanged")]
    public void OnNickNameChanged()
    {
    }

    [MVCModelSink(Name = "onHeroInfoChanged")]
    public void OnHeroInfoChanged()
    {
    }

    /// <summary>
    /// Handles the model's answer to the join request. On failure, the view is released. A player
    /// still in FinishLogin is sent to LobbyScene, while anyone else sees the error. The state
    /// drops to InLobby in both cases. On success, a queue state is set and the join timeout
    /// starts.
    /// </summary>
    [MVCModelSink(Name="onJoinRoundReqResult")]
    public void OnJoinRoundReqResult(bool bSucceed, string strError)
    {
        Log.Debug("[LobbyControl] OnJoinRoundReqResult " + bSucceed.ToString() + ":" + strError);
        if (!bSucceed)
        {
            GameStateCenter gameCenter = GameStateCenter.Instance;
            if (onJoinGameResult != null)
            {
                onJoinGameResult(false);
            }
            if(gameCenter.enumGameState == GameStateCenter.GameState.enumGameState_FinishLogin)
            {
                ResourcesManager.LoadScene("LobbyScene");
            }
            else
            {
                EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.Notify, "加入队列失败：" + strError);
            }
            GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_InLobby;
                
        }
        else
        {
            // InQueueWithoutLobby marks a queue entered straight from login; the later failure
            // handlers check it to decide whether LobbyScene must be loaded.
            if (GameStateCenter.Instance.enumGameState == GameStateCenter.GameState.enumGameState_FinishLogin)
            {
                GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_InQueueWithoutLobby;
            }
            else
            {
                GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_InQueue;
            }
            // Runs fMaxJoinRoundTime seconds later unless OnRealJoinRoundNotify cancels it first;
            // it releases the view, resets to InLobby and notifies a timeout.
            VPTimer.In(fMaxJoinRoundTime, delegate()
            {
                if (onJoinGameResult != null)
                {
                    onJoinGameResult(false);
                }
                GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_InLobby;
                EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.Notify, "加入游戏超时");
            }, hJoinRountTimer);
        }
    }

    /// <summary>
    /// The timeout is cancelled first so it cannot fire and reset the state while the relay
    /// connection is under way, whether this notify succeeds or fails.
    /// </summary>
    [MVCModelSink(Name="onRealJoinRoundNotify")]
    public void OnRealJoinRoundNotify(bool bSucceed, string strError)
    {
        Log.Debug("[LobbyControl] OnRealJoinRoundNotify " + bSucceed.ToString() + ":" + strError);
        if(hJoinRountTimer != null)
        {
            hJoinRountTimer.Cancel();
        }
        if (bSucceed)
        {
            //尝试开始连接游戏服务器
            GameStateCenter gameCenter = GameStateCenter.Instance;
            if (gameCenter != null)
            {
                // Copies each RelaySvrHost into a RelaySvrAddress with its port array moved into a
                // list; a host with a two-entry port array becomes one address whose lstPorts has
                // two entries. The list stays empty when lstRelaySvrHost is null.
                System.Collections.Generic.List<GameStateCenter.RelaySvrAddress> lstRelaySvrAddr = new System.Collections.Generic.List<GameStateCenter.RelaySvrAddress>();
                if (gameCenter.lstRelaySvrHost != null)
                {
                    for (int i = 0; i < gameCenter.lstRelaySvrHost.Count; i++)
                    {
                        GameStateCenter.RelaySvrHost host = gameCenter.lstRelaySvrHost[i];
                        GameStateCenter.RelaySvrAddress address = new GameStateCenter.RelaySvrAddress();
                        address.strIP = host.ip;
                        address.nProtocalType = host.nProtocolType;
                        address.lstPorts = new System.Collections.Generic.List<ushort>();
                        for (int j = 0; j < host.ports.Length; j++)
                        {
                            address.lstPorts.Add(host.ports[j]);
                        }
                        lstRelaySvrAddr.Add(address);
                    }
                }
                // nRelayToken is cast to ushort, so only its low 16 bits are sent; success or
                // failure comes back later through the CONNECT_RELAY_SERVER listeners added in
                // Initial.
                RelaySvr.ConnectRelaySvr(gameCenter.uiMyUIN, (ushort)gameCenter.nRelayToken, lstRelaySvrAddr);
                ControlContainer ctolContainer = ControlContainer.Instance;
                if (ctolContainer != null)
                {
                    SettingControl ctolSetting = ctolContainer.GetControl<SettingControl>(false);
                }
                EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.OnConnectingRelaySvr);
            }
        }
        else
        {
            GameStateCenter gameCenter = GameStateCenter.Instance;
            if(onJoinGameResult != null)
            {
                onJoinGameResult(false);
            }
            // A player queued straight from login has no lobby loaded, so the notice's callback
            // loads LobbyScene; otherwise a plain notice is enough.
            if (gameCenter.enumGameState == GameStateCenter.GameState.enumGameState_InQueueWithoutLobby)
            {
                MVCNotifyShowTipsWithCallback tipParam = new MVCNotifyShowTipsWithCallback();
                tipParam.strTips = "加入队列失败：" + strError;
                tipParam.callback = delegate()
                {
                    ResourcesManager.LoadScene("LobbyScene");
                };
                EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.NotifyWithCallback, tipParam);
                
            }
            else
            {
                EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.Notify, "加入队列失败：" + strError);
            }
            GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_InLobby;
        }
    }

    /// <summary>
    /// The model raises this when a join answer carries one of the maintenance codes; the player is
    /// sent back to login.
    /// </summary>
    [MVCModelSink(Name = "onServerIsGoingToClose")]
    public void OnServerIsGoingToClose()
    {
        ReloginGame();
    }

    /// <summary>
    /// If the client was waiting for the result, it only moves to InLobby. If it is still Playing,
    /// a 5-second check is armed. Other states are ignored.
    /// </summary>
    [MVCModelSink(Name = "onNotifyRoundOver")]
    public void OnNotifyRoundOver()
    {
        GameStateCenter gameCenter = GameStateCenter.Instance;
        if (gameCenter.enumGameState == GameStateCenter.GameState.enumGameState_WaitingResult)
        {
            GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_InLobby;
            //root走的是自己的返回
        }
        else if(gameCenter.enumGameState == GameStateCenter.GameState.enumGameState_Playing)
        {
            //锁帧了，却没有收到客户端的退出对局提示
            VPTimer.In(5, delegate()
            {
                // The state is read when the timer fires, not when it was armed, so leaving
                // Playing within those 5 seconds suppresses the notice, whose callback returns to
                // the lobby.
                if(gameCenter.enumGameState == GameStateCenter.GameState.enumGameState_Playing)
                {
                    MVCNotifyShowTipsWithCallback callbackParam = new MVCNotifyShowTipsWithCallback();
                    callbackParam.strTips = "游戏异常结束";
                    callbackParam.callback = delegate()
                    {
                        ReturnToLobby();
                    };
                    EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.NotifyWithCallback, callbackParam);
                }
            }, hFinishErrorGameTimer);
        }
    }

    public void OnRequireRelogin(IEvent evt)
    {
        ReloginGame();
    }

    public void OnRoundBroken(IEvent evt)
    {
        ReturnToLobby();
    }

    /// <summary>
    /// The state is set before LoginScene loads, so the login flow starts from CGINotLogin.
    /// </summary>
    public void ReloginGame()
    {
        //START CGI SDK RELATED
        GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_CGINotLogin;

        //它回去等结果
        ResourcesManager.LoadScene("LoginScene");
    }

	/// <summary>
	/// ResultControl callbacks are registered before the scene switch, and the Playing state lets
	/// OnNotifyRoundOver treat a later round-over as in-game.
	/// </summary>
	private void OnConnectRelaySvr(IEvent evt)
	{
        //至少保证这个Control已经存在了
        ResultControl result = ControlContainer.Instance.GetControl<ResultControl>(false);
        if(result != null)
        {
            result.RegistCallbacks();
        }
        GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_Playing;
		//成功，切换场景
		UnityEngine.SceneManagement.SceneManager.LoadScene("MainScene");
	}
	/// <summary>
	/// The failure code arrives as BaseDataWrapper&lt;short&gt;; when the data is missing or of
	/// another type the message shows 0. The view is released and OnFinishConnectingRelaySvr is
	/// dispatched before the notice, and the state always ends as InLobby.
	/// </summary>
	private void OnConnectRelaySvrFailed(IEvent evt)
	{
        BaseDataWrapper<short> err = evt.data as BaseDataWrapper<short>;
		Log.Debug("OnConnectRelaySvrFailed");
        short code = 0;
        if(err != null)
        {
            code = err.value;
        }
        if (onJoinGameResult != null)
        {
            onJoinGameResult(false);
        }
        //它回去等结果
        EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.OnFinishConnectingRelaySvr);
        if (GameStateCenter.Instance.enumGameState == GameStateCenter.GameState.enumGameState_InQueueWithoutLobby)
        {
            MVCNotifyShowTipsWithCallback tipParam = new MVCNotifyShowTipsWithCallback();
            tipParam.strTips = "OnConnectRelaySvrFailed(1:E_LSC_EVENT_TYPE_JOIN_FAILED:加入游戏失败)" + code;
            tipParam.callback = delegate()
            {
                ResourcesManager.LoadScene("LobbyScene");
            };
            EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.NotifyWithCallback, tipParam);
        }
        else
        {
            EventDispatcher<MVCEventDispatcher>.Instance.DispatchEvent((int)GameEventGlobal.Notify, "OnConnectRelaySvrFailed(1:E_LSC_EVENT_TYPE_JOIN_FAILED:加入游戏失败)" + code);
        }
        GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_InLobby;
	}

    /// <summary>
    /// Used by the round-break listener and by the abnormal-end notice; the state is set before
    /// LobbyScene loads.
    /// </summary>
    public void ReturnToLobby()
    {
        GameStateCenter.Instance.enumGameState = GameStateCenter.GameState.enumGameState_InLobby;

        ResourcesManager.LoadScene("LobbyScene");
    }

    /// <summary>
    /// With no linked model this returns an empty string, and GetHero returns a zero-length array.
    /// </summary>
    public string GetNickName()
    {
        if (_model != null)
        {
            return _model.GetNickName();
        }
        else
        {
            return string.Empty;
        }
    }

    public int[] GetHero()
    {
        if (_model != null)
        {
            return _model.GetHeros();
        }
        else
        {
            return new int[0];
        }
    }

    public void WakeUpView()
    {
        WakeUpUI(this);

    }
}
