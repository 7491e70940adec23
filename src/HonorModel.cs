/*
 * Loads the player's profile with an HTTP GET through CGIManager and keeps the last successful
 * result. The getters read single fields from it and return 0 while nothing has loaded. After a
 * successful reply, onPlayerProfileGet notifies HonorControl.
 */
using FrontierSvr;
using System;
using UnityEngine;

public class HonorModel : BaseProtocalModel, IModel
{
    public delegate void OnPlayerProfileGet();
    public HonorModel.OnPlayerProfileGet onPlayerProfileGet;

    /// <summary>
    /// Filled from the HTTP response by RunHttpGet; ret and newuser_flag are not read anywhere in
    /// this class.
    /// </summary>
    public class PlayerProfile
    {
        public int ret;
        public int newuser_flag;
        public int total_round;
        public int total_kill;
        public int continue_kill;
        public int rank1_num;
        public long score;
    }

    private HonorModel.PlayerProfile _playerProfile;
    /// <summary>
    /// Read once when the model is constructed; if it is null then, GetPlayerProfile never sends
    /// anything.
    /// </summary>
    private GameStateCenter gameStateCenter = GameStateCenter.Instance;
    private string CGIGetPlayerProfileURL = "/cgi-bin/CommonMobileCGI/FrontierGame_QueryPlayerProfile";
    private int accountType = 5;
    private int clientType = 64;
    private int clientVersion = 1;

    public void Initial()
    {

    }

    private HonorModel.PlayerProfile GetPlayProfile()
    {
        return _playerProfile;
    }

    public void GetPlayerProfile()
    {
        if(gameStateCenter != null)
        {
            UInt32 uin = gameStateCenter.uiMyUIN;
            String strUrl = CGIGetPlayerProfileURL + "?";
            Int32 gameid = gameStateCenter.gameID;
            // Example: uin 12345 and gameid 7 give
            // "...QueryPlayerProfile?uin=12345&accounttype=5&clienttype=64&gameid=7&clientversion=1".
            strUrl += "uin=" + uin + "&accounttype=" + accountType + "&clienttype=" + clientType + "&gameid=" + gameid + "&clientversion=" + clientVersion;

            CGI.CGIManager cgiMgr = CGI.CGIManager.Instance;
            if (cgiMgr != null)
            {
                cgiMgr.RunHttpGet<PlayerProfile>(strUrl, this.OnCGIGetPlayerProfileResult);
            }
        }
    }

    private void OnCGIGetPlayerProfileResult(bool bResult, String strError,HonorModel.PlayerProfile res)
    {
        // On failure the previously cached profile is kept and no notification is sent.
        if (!bResult)
        {
            Log.Debug("[CGI]Get PlayerProfile Failed");
        }
        else
        {
            // The result is stored as received; if it is null, every getter returns 0.
            _playerProfile = res;
            if(onPlayerProfileGet != null)
            {
                onPlayerProfileGet.Invoke();
            }
        }
    }

    public int GetRoundCount()
    {
        int count = 0;
        if(_playerProfile != null)
        {
            count = _playerProfile.total_round;
        }
        return count;
    }

    public int GetRank1Count()
    {
        int count = 0;
        if (_playerProfile != null)
        {
            count = _playerProfile.rank1_num;
        }
        return count;
    }

    public long GetRankHighestScore()
    {
        long score = 0;
        if (_playerProfile != null)
        {
            score = _playerProfile.score;
        }
        return score;
    }

    public int GetContinueKill()
    {
        int count = 0;
        if (_playerProfile != null)
        {
            count = _playerProfile.continue_kill;
        }
        return count;
    }
    public int GetTotalKill()
    {
        int count = 0;
        if (_playerProfile != null)
        {
            count = _playerProfile.total_kill;
        }
        return count;
    }
}
