/*
 * The sign-in service's reply to TaptapLogin: result 0 with the player's nick (base64 of the URL-escaped
 * UTF-8 name), head image, uin, session key and encryption key (base64), coin, exp and the game-server
 * addresses; result 16 with the update url and tip for an old client version.
 */
using System;

namespace CGI
{
    [Serializable]
    public class CGILoginResult
    {
        public int result;
        public string resultstr;
        public int newplayer;
        public string nick;
        public string headurl;
        public uint myuin;
        public int coin;
        public int exp;
        public string skey;
        public string enckey;
        public string svr_addr;
        public string versionurl;
        public string versiontip;
    }
}
