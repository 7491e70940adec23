/*
 * The client's global state, one instance for the whole run: the login state and session from the
 * sign-in reply, the game-server address pool parsed from its svr_addr ("ip:port" entries separated
 * by ';' or ','), the round the player is queued for or playing (seat, relay token and hosts, round
 * settings), the chosen hero and the audio settings. Properties marked [DEBUGConfig] are the flags
 * the debug panel lists and writes back.
 */
using System;
using System.Collections.Generic;

public class GameStateCenter
{
    public enum GameState
    {
        enumGameState_CGINotLogin,
        enumGameState_GameSvrNotLogin,
        enumGameState_FinishLogin,
        enumGameState_InLobby,
        enumGameState_InQueue,
        enumGameState_InQueueWithoutLobby,
        enumGameState_Playing,
        enumGameState_WaitingResult,
    }

    public enum XGAMEPLAYMODE
    {
        enumPLAY_MODE_ALL = 1,
    }

    public class RelaySvrHost
    {
        public string ip;
        public ushort[] ports;
        public short nProtocolType;
    }

    public class RelaySvrAddress
    {
        public string strIP;
        public short nProtocalType;
        public List<ushort> lstPorts;
    }

    static GameStateCenter _instance;

    public static GameStateCenter Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameStateCenter();
            }
            return _instance;
        }
    }

    public GameState enumGameState = GameState.enumGameState_CGINotLogin;
    public XGAMEPLAYMODE xGamePlayMode = XGAMEPLAYMODE.enumPLAY_MODE_ALL;

    // sign-in
    public int gameID;
    public bool isNewPlayer;
    public string nickName = string.Empty;
    public string headURL = string.Empty;
    public uint uiMyUIN;
    public int coin;
    public int exp;
    public string skey = string.Empty;
    public string enckey = string.Empty;

    // game server
    public string gameSvrAddr = string.Empty;
    public string gameSvrIP = string.Empty;
    public int gameSvrPort;
    public int gameSvrID;
    public int iPlayerID;
    List<KeyValuePair<string, int>> ipPool = new List<KeyValuePair<string, int>>();
    int ipPoolIndex;

    // round
    public ulong ullRoundID;
    public int iCurrentHeroID;
    public short nSeatID;
    public short nRelayToken;
    public List<RelaySvrHost> lstRelaySvrHost = new List<RelaySvrHost>();
    public int iMaxPlayerNum;
    public int iRoundDuration;
    public int iFPS;

    // settings
    public bool bMusicEnable = true;
    public bool bSoundEffectEnable = true;

    [DEBUGConfig]
    public bool IsRelay { get; set; }

    /// <summary>Parses gameSvrAddr into the address pool and makes its first entry current.</summary>
    public void ResetIPPool()
    {
        ipPool.Clear();
        ipPoolIndex = 0;
        foreach (string entry in (gameSvrAddr ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string item = entry.Trim();
            int colon = item.LastIndexOf(':');
            int port;
            if (colon > 0 && int.TryParse(item.Substring(colon + 1), out port))
            {
                ipPool.Add(new KeyValuePair<string, int>(item.Substring(0, colon), port));
            }
        }
        UseCurrentIP();
    }

    /// <summary>Moves to the next address of the pool; false when the pool is used up.</summary>
    public bool UseNextIP()
    {
        if (ipPoolIndex + 1 >= ipPool.Count)
        {
            return false;
        }
        ipPoolIndex++;
        UseCurrentIP();
        return true;
    }

    void UseCurrentIP()
    {
        if (ipPoolIndex < ipPool.Count)
        {
            gameSvrIP = ipPool[ipPoolIndex].Key;
            gameSvrPort = ipPool[ipPoolIndex].Value;
        }
        else
        {
            gameSvrIP = string.Empty;
            gameSvrPort = 0;
        }
    }
}
