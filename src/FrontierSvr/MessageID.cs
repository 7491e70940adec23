/*
 * The FrontierSvr message ids beside login (33901), logout (33902) and hello (33907), and the indexes into
 * the attribute arrays of the enter-round notify: CfgAttr (round settings) and TEnterRoundInfo.IntAttr.
 */
namespace FrontierSvr
{
    public class MessageID
    {
        public const ushort MSGID_XGAME_REQ_JOIN_ROUND = 33903;
        public const ushort MSGID_XGAME_START_NOTIFY = 33904;
        public const ushort MSGID_XGAME_END_ROUND = 33905;
    }

    public enum CfgAttrIndex
    {
        ATTR_MAX_PLAYER_NUM = 0,
        ATTR_ROUND_DURATION = 1,
        ATTR_FPS = 2,
    }

    public enum RoundEnterPlayerAttr
    {
        PLAYER_ATTR_ROLE_ID = 0,
    }
}
