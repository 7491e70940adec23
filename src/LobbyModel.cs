/*
 * Talks to the frontier server for the lobby and reports outcomes to LobbyControl through its
 * delegate fields. A join request stores the hero and mode in GameStateCenter so a retry can
 * rebuild it. The start-of-round broadcast writes the round, seat, relay token, relay hosts,
 * config values and the player's own hero back into GameStateCenter before signalling success.
 * Initial must run before any request so the replies and broadcasts have handlers.
 */
using UnityEngine;
using FrontierSvr;
using CGI;
using Lockstep;
using TCPConnect;

public class LobbyModel : BaseProtocalModel,IModel
{
    /// <summary>
    /// Captured once when the model is created; the Parse methods and GetNickName use this
    /// reference, while the request methods read GameStateCenter.Instance directly.
    /// </summary>
    GameStateCenter gameStateCenter = GameStateCenter.Instance;
    #region MODEL INTERFACE
    public delegate void OnHerosInfoChanged();

    public delegate void OnNickNameChanged();

    public delegate void OnJoinRoundReqResult(bool bSucceed, string strError);

    public delegate void OnRealJoinRoundNotify(bool bSucceed, string strError);

    public delegate void OnServerIsGoingToClose();

    public delegate void OnNotifyRoundOver();

    //投上去的东西
    public OnHerosInfoChanged onHeroInfoChanged;
    public OnNickNameChanged onNickNameChanged;
    public OnJoinRoundReqResult onJoinRoundReqResult;
    public OnRealJoinRoundNotify onRealJoinRoundNotify;
    public OnServerIsGoingToClose onServerIsGoingToClose;
    public OnNotifyRoundOver onNotifyRoundOver;
    float timeWaitRelayStart = 5; //需要等待战斗服务器开启的时间
    #endregion

    /// <summary>
    /// MSGID_XGAME_END_ROUND is registered both as a reply and as a broadcast, and both paths end
    /// in OnNofityBoardRound.
    /// </summary>
    public void Initial()
    {
        RegistProtocal<CReqJoinRoundXGame, CRspJoinRoundXGame>(MessageID.MSGID_XGAME_REQ_JOIN_ROUND, OnJoinRoundResult);
        RegistBroadcast<CRspEnterRoundXGame>(MessageID.MSGID_XGAME_START_NOTIFY, OnNofityRealJoinRound);

        RegistProtocal<CReqRoundBoardXGame, CRspRoundBoardXGame>(MessageID.MSGID_XGAME_END_ROUND, OnFinishRoundResult);
        RegistBroadcast<CRspRoundBoardXGame>(MessageID.MSGID_XGAME_END_ROUND, OnNofityBoardRound);
    }

    /// <summary>
    /// Hero and mode are stored before sending so ReqJoinGameUseLastReqInfo can repeat the same
    /// request; both switch branches set iPlayMode to 1, and the result is InnerSend's return
    /// value.
    /// </summary>
    public bool ReqJoinGame(GameStateCenter.XGAMEPLAYMODE enumMode, int iRoleID)
    {
        Log.Debug("ReqJoinGame:" + iRoleID);
        GameStateCenter.Instance.iCurrentHeroID = iRoleID;
        GameStateCenter.Instance.xGamePlayMode = enumMode;
        CReqJoinRoundXGame req = new CReqJoinRoundXGame();
        switch (enumMode)
        {
            case GameStateCenter.XGAMEPLAYMODE.enumPLAY_MODE_ALL:
                req.iPlayMode = 1;//代表三对三，节点服务器的区分
                break;
            default:
                req.iPlayMode = 1;
                break;
        }
        req.iRoleID = iRoleID;
        return InnerSend(MessageID.MSGID_XGAME_REQ_JOIN_ROUND, req);

    }

    /// <summary>
    /// 等待战斗服务器响应时重试,需要记忆战斗服务器重试的场景
    /// </summary>
    private void ReqJoinGameUseLastReqInfo()
    {
        // Everything is rebuilt from GameStateCenter, so this repeats whatever hero and mode the
        // last ReqJoinGame stored.
        int iRoleID = GameStateCenter.Instance.iCurrentHeroID;
        Log.Debug("ReqJoinGameUseLastReqInfo:" + iRoleID);
        GameStateCenter.XGAMEPLAYMODE enumMode = GameStateCenter.Instance.xGamePlayMode;
        CReqJoinRoundXGame req = new CReqJoinRoundXGame();
        switch (enumMode)
        {
            case GameStateCenter.XGAMEPLAYMODE.enumPLAY_MODE_ALL:
                req.iPlayMode = 1;//代表三对三，节点服务器的区分
                break;
            default:
                req.iPlayMode = 1;
                break;
        }
        req.iRoleID = iRoleID;
        bool bResult = InnerSend(MessageID.MSGID_XGAME_REQ_JOIN_ROUND, req);

    }

    /// <summary>
    /// Uses the round ID saved from the start broadcast; the mode goes out as the enum's integer
    /// value, whereas the join request maps it to 1.
    /// </summary>
    public bool ReqGameResult()
    {
        CReqRoundBoardXGame req = new CReqRoundBoardXGame();
        req.iPlayMode = (int)GameStateCenter.Instance.xGamePlayMode;
        req.ullRoundID = GameStateCenter.Instance.ullRoundID;
        return InnerSend(MessageID.MSGID_XGAME_END_ROUND, req);
    }

    /// <summary>
    /// Transport failures pass the result name and error text up. On a delivered reply, iResultID 0
    /// means success. The server-starting code only schedules a retry, so the control gets no
    /// answer yet and its queue state and timeout do not start. The maintenance codes report
    /// failure and then raise onServerIsGoingToClose, and any other code reports failure with the
    /// code and the server text.
    /// </summary>
    public void OnJoinRoundResult(ProtocalResult result, string strError, CRspJoinRoundXGame msgParam)
	{
        if (result != ProtocalResult.Protocal_Succeed)
        {
            Log.Debug("[OnJoinRoundResult]" + result.ToString() + ":" + strError);
            if(onJoinRoundReqResult != null)
            {
                onJoinRoundReqResult(false, result.ToString() + ":" + strError);
            }
		}
        else
        {
            if(msgParam.iResultID == 0)
            {
                 if (onJoinRoundReqResult != null)
                 {
                     onJoinRoundReqResult(true, string.Empty);
                 }   
            }
            else if (msgParam.iResultID == 3390118)//战斗服务器初始化中,5S后继续
            {
                Log.Debug("因为是服务器正在启动，5s后重试");
                // The retry's reply returns through this same handler, so a server that stays in
                // this state causes a new retry every timeWaitRelayStart seconds.
                VPTimer.In(timeWaitRelayStart ,ReqJoinGameUseLastReqInfo);
            }
            else if (msgParam.iResultID == 3390113 || msgParam.iResultID == 3390119 )
            {
                //3390113 节点服维护中    3390119 节点服维护中
                Log.Debug("服务器即将关闭");
                if (onJoinRoundReqResult != null)
                {
                    onJoinRoundReqResult(false, msgParam.iResultID + ":" + Utils.ToStringEx(msgParam.szResultStr));
                }
                if(onServerIsGoingToClose != null)
                {
                    onServerIsGoingToClose();
                }
            }
            else
            {
                if (onJoinRoundReqResult != null)
                {
                    onJoinRoundReqResult(false, msgParam.iResultID + ":" + Utils.ToStringEx(msgParam.szResultStr));
                }
            }
        }
	}

    //人满了，通知我走了
    public void OnNofityRealJoinRound(CRspEnterRoundXGame msgParam)
    {
        // A nonzero iResultID reports failure and leaves GameStateCenter untouched.
        if (msgParam.iResultID != 0)
        {
            Log.Debug("Join Round Failed " + msgParam.iResultID + ":" + Utils.ToStringEx(msgParam.szResultStr));
            if(onRealJoinRoundNotify != null)
            {
                onRealJoinRoundNotify(false, msgParam.iResultID + ":" + Utils.ToStringEx(msgParam.szResultStr));
            }
            return;
        }
        else
        {
            if(gameStateCenter != null)
            {
                // Only play mode 1 is mapped; any other value leaves xGamePlayMode as it was.
                switch (msgParam.iPlayMode)
                {
                    case 1:
                        gameStateCenter.xGamePlayMode = GameStateCenter.XGAMEPLAYMODE.enumPLAY_MODE_ALL;
                        break;
                }
                gameStateCenter.ullRoundID = msgParam.ullRoundID;
                gameStateCenter.nSeatID = msgParam.nSeatID;
                gameStateCenter.nRelayToken = msgParam.nRelayToken;

                // Parsing finishes before onRealJoinRoundNotify fires, because the control reads
                // lstRelaySvrHost and nRelayToken as soon as it is notified.
                ParseRelaySvrHost(msgParam);
                ParseCfgAttr(msgParam);
                ParsePlayerAttr(msgParam);
            }
            if(onRealJoinRoundNotify != null)
            {
                onRealJoinRoundNotify(true, string.Empty);
            }
        }
    }
    //解析中继服务器信息
    void ParseRelaySvrHost(CRspEnterRoundXGame msgParam)
    {
        // The host list is cleared and rebuilt, not appended to; each IP string is built from szIP
        // limited to nIPLen bytes.
        if (msgParam != null && gameStateCenter != null)
        {
            gameStateCenter.lstRelaySvrHost.Clear();
            int nRelayCount = msgParam.astRelayConnAddr.Length;
            for (int i = 0; i < nRelayCount; i++)
            {
                TGameRelayConnAddr relayConnAddr = msgParam.astRelayConnAddr[i];
                GameStateCenter.RelaySvrHost relaySvrHost = new GameStateCenter.RelaySvrHost();
                relaySvrHost.ip = Utils.ToString(relayConnAddr.szIP, relayConnAddr.nIPLen);
                relaySvrHost.ports = relayConnAddr.Port;
                relaySvrHost.nProtocolType = relayConnAddr.nProtocolType;
                gameStateCenter.lstRelaySvrHost.Add(relaySvrHost);
                Log.Debug("[Lobby]" + relaySvrHost.ip + ":" + relaySvrHost.ports);
            }
        }
    }

    void ParseCfgAttr(CRspEnterRoundXGame msgParam)
    {
        if (msgParam != null && gameStateCenter != null)
        {
            // CfgAttr is indexed by CfgAttrIndex values, so the array must be long enough for each
            // of the three indices.
            gameStateCenter.iMaxPlayerNum = msgParam.CfgAttr[(int)CfgAttrIndex.ATTR_MAX_PLAYER_NUM];
            gameStateCenter.iRoundDuration = msgParam.CfgAttr[(int)CfgAttrIndex.ATTR_ROUND_DURATION];
            gameStateCenter.iFPS = msgParam.CfgAttr[(int)CfgAttrIndex.ATTR_FPS];
        }
    }

    void ParsePlayerAttr(CRspEnterRoundXGame msgParam)
    {
        //[重连ID定位]ParsePlayerAttr是客户端
        if (msgParam != null && gameStateCenter != null)
        {
            bool foundSelf = false;
            // Only the first nEnterRoundNum entries are read. The player's own entry replaces the
            // hero stored by ReqJoinGame with the role ID the server sent, and if the entry is
            // missing the previous hero ID stays.
            for (int i = 0; i < msgParam.nEnterRoundNum; i++)
            {
                TEnterRoundInfo playerInfo = msgParam.astEnterRoundInfo[i];
                if (playerInfo.iPlayerID == gameStateCenter.iPlayerID)
                {
                    gameStateCenter.iCurrentHeroID = playerInfo.IntAttr[(int)RoundEnterPlayerAttr.PLAYER_ATTR_ROLE_ID];
                    Log.Debug("[重连ID定位]重连返回了英雄" + gameStateCenter.iCurrentHeroID);
                    foundSelf = true;
                }
            }
            if (!foundSelf)
            {
                Log.Debug("[重连ID定位]返回的人物信息中没有自己");
            }
        }
    }

    public string GetNickName()
    {
        return gameStateCenter.nickName;
    }

    /// <summary>
    /// Each CharactorType value becomes a hero offered in the lobby, in the order Enum.GetValues
    /// returns them.
    /// </summary>
    public int[] GetHeros()
    {
        return (int[])System.Enum.GetValues(typeof(CharactorType));
    }

    #region ENTEY OF ROUND OVER
    /// <summary>
    /// Both the broadcast and a successful reply reach LobbyControl.OnNotifyRoundOver; the message
    /// contents are not read.
    /// </summary>
    public void OnNofityBoardRound(CRspRoundBoardXGame msgParam)
    {
        Log.Debug("Recieve Finish round notify!");
        if (onNotifyRoundOver != null)
        {
            onNotifyRoundOver();
        }
    }
    public void OnFinishRoundResult(ProtocalResult result, string strError, CRspRoundBoardXGame msgParam)
    {
        if (result != ProtocalResult.Protocal_Succeed)
        {
            Log.Debug("finish game failed!" + strError);
        }
        else
        {
            OnNofityBoardRound(msgParam);
        }
    }
    #endregion
}
