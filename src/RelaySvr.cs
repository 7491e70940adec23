/*
 * Connects Unity to the native RelayLib: Awake registers two static callbacks and creates a shared
 * frame buffer, Update ticks the library each frame, and OnDestroy shuts it down. Incoming frame
 * input is copied into one reused FrameData and dispatched as RecvServerFrame. Connection, load
 * and log events are decoded and re-dispatched through the NetworkEventManager dispatcher.
 * Outgoing data is copied into short-lived unmanaged memory before SendData. Frame commands are
 * first framed with type, seat id and length in a shared static TDR buffer, so sends must not
 * overlap.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using ProtoBuf;
using Lockstep;

/// <summary>
/// Can be placed only on methods, and the constructor keeps nothing from the given type, so the
/// attribute carries no data beyond its presence.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type t) { }
}

public class CustomTouch
{
    public int fingerID = 0;
    public UnityEngine.Vector2 touchPosition;
    public UnityEngine.TouchPhase actualPhase;
}

public class RelaySvr : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// A single instance reused for every received frame; it is created in Initialize, so frame
    /// callbacks depend on Initialize having run first.
    /// </summary>
    private static FrameData frameData = null;

    /// <summary>
    /// Native signature for frame delivery: frame number, pointer to the frame bytes and their
    /// length; Cdecl has to match the library's calling convention.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnRecvFrameDataFunc(int nFrameNum, IntPtr pDataBuf, int nFrameDataLen);

    private static OnRecvFrameDataFunc frameDataCallback;

    /// <summary>
    /// Native signature for client events: a short id matched against ENetworkEvent, plus a payload
    /// pointer and length.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void OnTLSClientEventCallBackFunc(short nEventId, IntPtr pDataBuf, int nEventDataLen);

    private static OnTLSClientEventCallBackFunc clientEventCallback;

    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    private static extern void Initialize(OnRecvFrameDataFunc frameDataRecvCallback, OnTLSClientEventCallBackFunc eventCallback);

    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    private static extern void UnInitialize();

    /// <summary>
    /// Receives the address list as a pointer to a marshaled TCMD_CONNECTION_INFO, which the public
    /// overload below builds.
    /// </summary>
    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    private static extern void ConnectRelaySvr(uint uiUin, ushort ushToken, IntPtr ipAddress, long roundId);

    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    public static extern void DisConnectRelaySvr();


    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    private static extern void FetchCurrentFrameData();


    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    private static extern void SendData(int cmdId, IntPtr pDataBuf, int nDataLen);


    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    private static extern void FrameUpdate();

    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    public static extern int GetRTT();

    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    public static extern int GetRandomSeed();

    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    public static extern void WriteLog(int level, IntPtr szLog);

    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint GetLoadReadyFrameNum();

    [DllImport("RelayLib", CallingConvention = CallingConvention.Cdecl)]
    public static extern void Resume();


    /// <summary>
    /// Copies native frame bytes into the shared FrameData and dispatches it. The array only grows
    /// and is never shrunk: after a 1500-byte frame replaces the 1024-byte starting buffer, a later
    /// 200-byte frame keeps the 1500-byte array with nDataLen 200. Readers must therefore use
    /// nDataLen, not Data.Length, and copy the contents if they need them past the next frame.
    /// </summary>
    [MonoPInvokeCallback(typeof(OnRecvFrameDataFunc))]
    public static void OnRecvFrameData(int nFrameNum, IntPtr pDataBuf, int nFrameDataLen)
    {
        // Rejects negative lengths, and a null pointer paired with a positive length, before any
        // field changes, so the previous frame stays intact.
        if (nFrameDataLen < 0 || (nFrameDataLen > 0 && pDataBuf == IntPtr.Zero))
        {
            Log.Info("OnRecvFrameData invalid frame length:" + nFrameDataLen);
            return;
        }

        frameData.FrameCount = nFrameNum;

        if (frameData.Data == null || frameData.Data.Length < nFrameDataLen)
        {
            frameData.Data = new byte[nFrameDataLen];
        }

        Marshal.Copy(pDataBuf, frameData.Data, 0, nFrameDataLen);

        frameData.nDataLen = nFrameDataLen;

        Lockstep.EventDispatcher<NetworkEventManager>.Instance.DispatchEvent((uint)EventId.RecvServerFrame, frameData);
    }

    /// <summary>
    /// Maps native event ids to dispatcher events. Ids that are not listed fall to default and are
    /// ignored. Any exception, such as a failed structure conversion, is logged and swallowed so it
    /// never unwinds into the native caller.
    /// </summary>
    [MonoPInvokeCallback(typeof(OnTLSClientEventCallBackFunc))]
    public static void OnTLSClientEventCallBack(short nEventId, IntPtr pDataBuf, int nEventDataLen)
    {
        try
        {
            Log.Debug("OnTLSClientEventCallBack:" + nEventId);
            switch ((ENetworkEvent)nEventId)
            {
                case ENetworkEvent.E_LSC_EVENT_TYPE_ONLINE:
                    {
                        Lockstep.EventDispatcher<NetworkEventManager>.Instance.DispatchEvent((uint)EventId.OnLine, null);
                        break;
                    }
                case ENetworkEvent.E_LSC_EVENT_TYPE_OFFLINE:
                    {
                        Lockstep.EventDispatcher<NetworkEventManager>.Instance.DispatchEvent((uint)EventId.OffLine, null);
                        break;
                    }
                case ENetworkEvent.E_LSC_EVENT_TYPE_LOAD_SUCCESS:
                    {
                        // PtrToStructure copies the payload into a managed TCMD_LOAD_FRAME, so the
                        // dispatched value no longer depends on the native buffer after this call.
                        TCMD_LOAD_FRAME loadFrameData = (TCMD_LOAD_FRAME)Marshal.PtrToStructure(pDataBuf,
                            typeof(TCMD_LOAD_FRAME));

                        Lockstep.EventDispatcher<NetworkEventManager>.Instance.DispatchEvent((uint)EventId.LoadSuccess, loadFrameData);

                        break;
                    }
                case ENetworkEvent.E_LSC_EVENT_TYPE_LOAD_CHG:
                    {
                        // Progress updates use the same TCMD_LOAD_FRAME layout and carry the
                        // current and total load frame counts.
                        TCMD_LOAD_FRAME loadFrameData = (TCMD_LOAD_FRAME)Marshal.PtrToStructure(pDataBuf,
                            typeof(TCMD_LOAD_FRAME));

                        Lockstep.EventDispatcher<NetworkEventManager>.Instance.DispatchEvent((uint)EventId.LoadChg, loadFrameData);

                        Log.Debug("m_uiCurLoadFrameNum:" + loadFrameData.m_uiCurLoadFrameNum
                            + " m_uiAllLoadFrameNum:" + loadFrameData.m_uiAllLoadFrameNum);
                        break;
                    }
				case ENetworkEvent.E_LSC_EVENT_TYPE_REQURIED_RELOGIN:
				{
                        Lockstep.EventDispatcher<NetworkEventManager>.Instance.DispatchEvent((uint)EventId.RequeRelogin, null);
				        Log.Debug("E_LSC_EVENT_TYPE_REQURIED_RELOGIN");
					break;
				}
                case ENetworkEvent.E_LSC_EVENT_TYPE_LOAD_RSP:
                    {
                        TCMD_LOAD_FRAME loadFrameData = (TCMD_LOAD_FRAME)Marshal.PtrToStructure(pDataBuf,
                            typeof(TCMD_LOAD_FRAME));

                        // The reply to this client's own load request is dispatched separately as
                        // SelfLoadRsp, with the same payload layout.
                        Lockstep.EventDispatcher<NetworkEventManager>.Instance.DispatchEvent((uint)EventId.SelfLoadRsp, loadFrameData);

                        Log.Debug("m_uiCurLoadFrameNum:" + loadFrameData.m_uiCurLoadFrameNum
                          + " m_uiAllLoadFrameNum:" + loadFrameData.m_uiAllLoadFrameNum);
                        break;
                    }
                case ENetworkEvent.E_LSC_EVENT_TYPE_JOIN_FAILED:
                case ENetworkEvent.ENetworkEvent_CannotFindGameRound:
                    {
                        Log.Debug("Relay无法找到对局");
                        // A refused join or a game round the relay cannot find is reported to
                        // listeners as a connection failure, with the event id as its code.
                        Lockstep.EventDispatcher<NetworkEventManager>.Instance.DispatchEvent((uint)EventId.SendConnectFail, IEvent.makeData(nEventId));
                        break;
                    }
                case ENetworkEvent.E_LSC_EVENT_TYPE_RECV_LOG:
                    {
                        // The payload is nEventDataLen raw bytes, copied out of native memory and
                        // turned into text by Utils.ToString before logging.
                        byte[] logBuffer = new byte[nEventDataLen];
                        Marshal.Copy(pDataBuf, logBuffer, 0, nEventDataLen);

                        Log.Debug("ReceiveLog:" + Utils.ToString(logBuffer, logBuffer.Length));
                        break;
                    }
                default:
                    break;
            }

        }
        catch (Exception e)
        {
            Log.Info("Catch exception:" + e.StackTrace);
        }
    }

    /// <summary>
    /// Binds the native library's lifetime to this component: registration happens here and
    /// teardown happens in OnDestroy.
    /// </summary>
    void Awake()
    {
        Initialize();
    }

    void OnDestroy()
    {
        UnInitialize();
    }

    void Update()
    {
        // Ticks the native library once per Unity frame.
        FrameUpdate();
    }

    private static void Initialize()
    {
        // Registers both callbacks first, then creates frameData with a 1024-byte starting buffer.
        Initialize(frameDataCallback = OnRecvFrameData, clientEventCallback = OnTLSClientEventCallBack);

        frameData = new FrameData();

        frameData.Data = new byte[1024];
    }

    public static void FetchFrameData()
    {
        FetchCurrentFrameData();
    }

    /// <summary>
    /// Packs up to 32 server addresses into a fixed-layout TCMD_CONNECTION_INFO, copies it to
    /// unmanaged memory and passes it to the native connect call with the current round id. For
    /// example, 40 addresses give ipAddressNum 32 and the last 8 are dropped, and an address with 6
    /// ports sends only its first 4. The unmanaged copy is freed as soon as the native call
    /// returns.
    /// </summary>
    public static void ConnectRelaySvr(uint uiUin, ushort ushToken, List<GameStateCenter.RelaySvrAddress> ipAddress)
    {
        TCMD_CONNECTION_INFO stConnection = new TCMD_CONNECTION_INFO();
        stConnection.ipAddressNum = ipAddress.Count > 32 ? 32 : ipAddress.Count;
        // The arrays are allocated at full size (32 addresses, 32 IP bytes, 4 ports) even when
        // fewer entries are used, and unused slots stay zeroed.
        stConnection.ipAddress = new TCMD_IP_CONFIG[32];

        for (int i = 0; i < stConnection.ipAddressNum; ++i)
        {
            stConnection.ipAddress[i].m_shProtocolType = ipAddress[i].nProtocalType;

            stConnection.ipAddress[i].m_szIP = new byte[32];
            byte[] ip = Utils.ToBytes(ipAddress[i].strIP);
            // The IP text is converted by Utils.ToBytes and copied up to 32 bytes, while m_shIPLen
            // records the encoded length.
            Buffer.BlockCopy(ip, 0, stConnection.ipAddress[i].m_szIP, 0, ip.Length > 32 ? 32 : ip.Length);
            stConnection.ipAddress[i].m_shIPLen = (Int16)ip.Length;

            stConnection.ipAddress[i].m_chPortNum = ipAddress[i].lstPorts.Count > 4 ? (byte)4 : (byte)ipAddress[i].lstPorts.Count;

            stConnection.ipAddress[i].m_ashPort = new ushort[4];
            for (int j = 0; j < stConnection.ipAddress[i].m_chPortNum; ++j)
            {
                stConnection.ipAddress[i].m_ashPort[j] = ipAddress[i].lstPorts[j];
            }
        }


        int size = System.Runtime.InteropServices.Marshal.SizeOf(stConnection);
        IntPtr pConnectionInfo = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(stConnection, pConnectionInfo, false);

        // The round id comes from GameStateCenter and is passed as a signed long.
        ConnectRelaySvr(uiUin, ushToken, pConnectionInfo, (long)GameStateCenter.Instance.ullRoundID);

        Marshal.FreeHGlobal(pConnectionInfo);
    }

    /// <summary>
    /// Sends the first nDataLen bytes of data without framing, under the given command id, through
    /// a temporary unmanaged copy that is freed once SendData returns.
    /// </summary>
    public static void SendMsg(CommandType type, byte[] data, int nDataLen)
    {
        IntPtr pDataBuf = Marshal.AllocHGlobal(nDataLen);
        Marshal.Copy(data, 0, pDataBuf, nDataLen);

        SendData((int)type, pDataBuf, nDataLen);

        Marshal.FreeHGlobal(pDataBuf);
    }
    /// <summary>
    /// Shared by both SendFrameMsg overloads. Each call resets it onto bySendBuffer, so one packet
    /// is bounded by those 1024 bytes.
    /// </summary>
    static tsf4g_tdr_csharp.TdrWriteBuf writeBuf = new tsf4g_tdr_csharp.TdrWriteBuf();
    static byte[] bySendBuffer = new byte[1024];
    /// <summary>
    /// Frames a raw command as the type (one signed byte), then the current seat id and the payload
    /// length (both TDR varints), then the first msgLength payload bytes. Only the used part of the
    /// buffer is sent.
    /// </summary>
    public static void SendFrameMsg(byte[] cmdMsg, int msgLength, CommandType type)
    {
        writeBuf.set(ref bySendBuffer, bySendBuffer.Length);
        writeBuf.writeInt8((sbyte)type);
        writeBuf.writeVarInt32(GameStateCenter.Instance.nSeatID);
        // The length is cast to Int16 before it is written as a varint.
        writeBuf.writeVarInt32((Int16)msgLength);
        writeBuf.writeBytes(ref cmdMsg, msgLength);

        int nUsedLen = writeBuf.getUsedSize();

        IntPtr pDataBuf = Marshal.AllocHGlobal(nUsedLen);
        Marshal.Copy(writeBuf.getBeginPtr(), 0, pDataBuf, nUsedLen);

        SendData((int)type, pDataBuf, nUsedLen);

        Marshal.FreeHGlobal(pDataBuf);
    }
    /// <summary>
    /// Reused stream for serializing Command objects.
    /// </summary>
    static MemoryStream buffer = new MemoryStream(1024);//缓存数组
    public static void SendFrameMsg(Lockstep.Command com, CommandType type)
    {
        // Position and length are both reset, so no bytes from a longer previous command remain.
        buffer.Position = 0;
        buffer.SetLength(0);
        Serializer.Serialize<Lockstep.Command>(buffer, com);

        // GetBuffer returns the stream's backing array, which can be longer than the data, so the
        // length comes from buffer.Length.
        byte[] cmdMsg = buffer.GetBuffer();
        Int16 msgLength = (Int16)buffer.Length;

        // Same framing as the raw overload: type, seat id and length, then the protobuf bytes.
        writeBuf.set(ref bySendBuffer, bySendBuffer.Length);
        writeBuf.writeInt8((sbyte)type);
        writeBuf.writeVarInt32(GameStateCenter.Instance.nSeatID);
        writeBuf.writeVarInt32(msgLength);
        writeBuf.writeBytes(ref cmdMsg, msgLength);

        int nUsedLen = writeBuf.getUsedSize();

        IntPtr pDataBuf = Marshal.AllocHGlobal(nUsedLen);
        Marshal.Copy(writeBuf.getBeginPtr(), 0, pDataBuf, nUsedLen);

        SendData((int)type, pDataBuf, nUsedLen);

        Marshal.FreeHGlobal(pDataBuf);
    }
}

public class FrameDataWrapper : RelaySvr { }
