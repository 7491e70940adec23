/*
 * The relay's shared definitions: the structs RelayLib reads and fills, its event ids, the ids RelaySvr
 * dispatches them under (equal to the NetworkEvent/NetworkEventType ids their listeners use) and the
 * relay command types.
 */
using System.Runtime.InteropServices;

public struct TCMD_LOAD_FRAME
{
    public uint m_uiCurLoadFrameNum;
    public uint m_uiAllLoadFrameNum;
}

/// <summary>
/// Marshaled by value: m_szIP lies inline as 32 bytes and m_ashPort as four ushorts, so the struct
/// has a fixed unmanaged size.
/// </summary>
public struct TCMD_IP_CONFIG
{
    public short m_shProtocolType;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] m_szIP;
    public short m_shIPLen;
    public byte m_chPortNum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public ushort[] m_ashPort;
}

public struct TCMD_CONNECTION_INFO
{
    public int ipAddressNum;
    /// <summary>
    /// An inline array of 32 TCMD_IP_CONFIG structs, each of fixed size, so this struct also has
    /// one fixed unmanaged size.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public TCMD_IP_CONFIG[] ipAddress;
}

public enum ENetworkEvent
{
    E_LSC_EVENT_TYPE_ONLINE = 0,
    E_LSC_EVENT_TYPE_JOIN_FAILED = 1,
    E_LSC_EVENT_TYPE_OFFLINE = 2,
    E_LSC_EVENT_TYPE_LOAD_SUCCESS = 3,
    E_LSC_EVENT_TYPE_LOAD_CHG = 4,
    E_LSC_EVENT_TYPE_REQURIED_RELOGIN = 5,
    E_LSC_EVENT_TYPE_LOAD_RSP = 6,
    E_LSC_EVENT_TYPE_RECV_LOG = 7,
    ENetworkEvent_CannotFindGameRound = 8,
}

public enum NetworkEvent
{
    FrameData = 1,
    LoadingFrameFinish = 2,
    ResumeFinish = 3,
}

public static class NetworkEventType
{
    public const int CONNECT_RELAY_SERVER_SUCCEED = 11;
    public const int CONNECT_RELAY_SERVER_FAILED = 12;
    public const int REQUIRE_RELOGIN = 13;
    public const int ROUND_BREAK = 14;
}

/// <summary>
/// Each id is cast from the NetworkEvent or NetworkEventType constant its listeners use, so
/// changing one of those changes the dispatch id with it; LoadChg alone is written as a number.
/// </summary>
public enum EventId
{
    RecvServerFrame = (int)NetworkEvent.FrameData,
    LoadSuccess = (int)NetworkEvent.LoadingFrameFinish,
    SelfLoadRsp = (int)NetworkEvent.ResumeFinish,
    LoadChg = 4,
    OnLine = NetworkEventType.CONNECT_RELAY_SERVER_SUCCEED,
    SendConnectFail = NetworkEventType.CONNECT_RELAY_SERVER_FAILED,
    RequeRelogin = NetworkEventType.REQUIRE_RELOGIN,
    OffLine = NetworkEventType.ROUND_BREAK,
}

/// <summary>
/// Values 1 to 5 equal the Lockstep CommandID values of the same commands; 6 has no CommandID.
/// </summary>
public enum CommandType
{
    E_LS_CMDID_PLAYER_LOGIN = 1,
    E_LS_CMDID_PLAYER_MOVE = 2,
    E_LS_CMDID_PLAYER_ATTACK = 3,
    E_LS_CMDID_PLAYER_CASTING = 4,
    E_LS_CMDID_PLAYER_SELECT_SKILL = 5,
    E_LS_CMDID_BALANCE_INFO = 6,
}
