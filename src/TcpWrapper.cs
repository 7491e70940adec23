using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

public class TcpWrapper
{
	public delegate void OnServerConnected();
	public delegate void OnServerDataReceived(byte[] data, int delay);
	public delegate void OnServerDisconnected();

	public static OnServerConnected _OnServerConnectedCallback4GS;
	public static OnServerDisconnected _OnServerDisconnectedCallback4GS;
	public static OnServerDataReceived _OnServerDataReceivedCallback4GS;

	public static OnServerConnected _OnServerConnectedCallback4Report;
	public static OnServerDisconnected _OnServerDisconnectedCallback4Report;
	public static OnServerDataReceived _OnServerDataReceivedCallback4Report;
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void OnSvrConnectDelegate(bool ret);
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void OnSvrDisconnectDelegate();
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void OnSvrDataRecvDelegate(IntPtr pDataBuf, int len,int delay);
	
	private static OnSvrConnectDelegate connectDelegate4GS = new OnSvrConnectDelegate(OnSvrConnect4GS);
	private static OnSvrDisconnectDelegate disconnectDelegate4GS = new OnSvrDisconnectDelegate(OnSvrDisconnect4GS);
	private static OnSvrDataRecvDelegate dataRecvDelegate4GS = new OnSvrDataRecvDelegate(OnSvrDataRecv4GS);

	private static OnSvrConnectDelegate connectDelegate4Report = new OnSvrConnectDelegate(OnSvrConnect4Report);
	private static OnSvrDisconnectDelegate disconnectDelegate4Report = new OnSvrDisconnectDelegate(OnSvrDisconnect4Report);
	private static OnSvrDataRecvDelegate dataRecvDelegate4Report = new OnSvrDataRecvDelegate(OnSvrDataRecv4Report);
	
#if UNITY_IOS && !NO_ILR
	private const string LibName = "__Internal";
#else
	private const string LibName = "FRONTIER4GS";
#endif
	[DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
	public static extern int createClient4GS();
	[DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
	public static extern void releaseClient4GS(int nIndex);
	[DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
	public static extern void registerCallBack4GSBase(int index, OnSvrConnectDelegate connectCallback,
		OnSvrDisconnectDelegate disconnectCallback, OnSvrDataRecvDelegate dataRecvCallback);
	[DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
	public static extern void connectSvr4GSBase(int index, string ip, int port, int udpPort);
	[DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
	public static extern void disconnectSvr4GSBase(int index);
	[DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
	public static extern void process4GSBase(int index);
	[DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
	public static extern bool sendData4GSBase(int index, IntPtr pDataBuf, int len);
	[DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
	public static extern void connectUdp4GSBase(int index, IntPtr pDataBuf, int len);

	[DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
	public static extern void enCryptData4GS(IntPtr pbySrc, int nSrcLen, IntPtr pbyKey, IntPtr pbyDst, ref int nDstLen);

	private static int _nIndex4GS = -1;
	private static int _nIndex4Report = -1;

	public static void registerCallBack4GS(OnSvrConnectDelegate connectCallback,
		OnSvrDisconnectDelegate disconnectCallback, OnSvrDataRecvDelegate dataRecvCallback)
	{
		registerCallBack4GSBase(_nIndex4GS, connectCallback, disconnectCallback, dataRecvCallback);
	}

	public static void connectSvr4GS(string ip, int port, int udpPort)
	{
		connectSvr4GSBase(_nIndex4GS, ip, port, udpPort);
	}

	public static void disconnectSvr4GS()
	{
		disconnectSvr4GSBase(_nIndex4GS);
	}

	public static void process4GS()
	{
		process4GSBase(_nIndex4GS);
	}

	public static bool sendData4GS(IntPtr pDataBuf, int len)
	{
		return sendData4GSBase(_nIndex4GS, pDataBuf, len);
	}

	public static void connectUdp4GSBase(IntPtr pDataBuf, int len)
	{
		connectUdp4GSBase(_nIndex4GS, pDataBuf, len);
	}

	[MonoPInvokeCallback(typeof(OnSvrConnectDelegate))]
	public static void OnSvrConnect4GS(bool ret)
	{
		if (ret) _OnServerConnectedCallback4GS.Invoke();
	}

	[MonoPInvokeCallback(typeof(OnSvrDisconnectDelegate))]
	public static void OnSvrDisconnect4GS()
	{
		_OnServerDisconnectedCallback4GS.Invoke();
	}

	[MonoPInvokeCallback(typeof(OnSvrDataRecvDelegate))]
	public static void OnSvrDataRecv4GS(IntPtr pDataBuf, int len,int delay)
	{
        byte[] package = new byte[len];
        Marshal.Copy(pDataBuf, package, 0, len);

        _OnServerDataReceivedCallback4GS.Invoke(package,delay);
	}

    public static void ConnectSvr4GS(string ip, int port, int udpPort)
    {
        if( _nIndex4GS == -1) {
            _nIndex4GS = createClient4GS();
        }
        registerCallBack4GS(connectDelegate4GS,
                disconnectDelegate4GS,
                dataRecvDelegate4GS);
        connectSvr4GS(ip, port, udpPort);
    }

    public static void DisconnectSvr4GS()
    {
        disconnectSvr4GS();
    }

    public static void registerCallBack4Report(OnSvrConnectDelegate connectCallback,
        OnSvrDisconnectDelegate disconnectCallback, OnSvrDataRecvDelegate dataRecvCallback)
    {
        registerCallBack4GSBase(_nIndex4Report, connectCallback, disconnectCallback, dataRecvCallback);
    }

    public static void connectSvr4Report(string ip, int port, int udpPort)
    {
        connectSvr4GSBase(_nIndex4Report, ip, port, udpPort);
    }

    public static void disconnectSvr4Report()
    {
        disconnectSvr4GSBase(_nIndex4Report);
    }

    public static void process4Report()
    {
        process4GSBase(_nIndex4Report);
    }

    public static bool sendData4Report(IntPtr pDataBuf, int len)
    {
        return sendData4GSBase(_nIndex4Report, pDataBuf, len);
    }

    [MonoPInvokeCallback(typeof(OnSvrConnectDelegate))]
    public static void OnSvrConnect4Report(bool ret)
    {
        if (ret) _OnServerConnectedCallback4Report.Invoke();
    }

    [MonoPInvokeCallback(typeof(OnSvrDisconnectDelegate))]
    public static void OnSvrDisconnect4Report()
    {
        _OnServerDisconnectedCallback4Report.Invoke();
    }

    [MonoPInvokeCallback(typeof(OnSvrDataRecvDelegate))]
    public static void OnSvrDataRecv4Report(IntPtr pDataBuf, int len, int delay)
    {
        byte[] package = new byte[len];
        Marshal.Copy(pDataBuf, package, 0, len);

        _OnServerDataReceivedCallback4Report.Invoke(package, delay);
    }

    public static void ConnectSvr4Report(string ip, int port, int udpPort)
    {
        if (_nIndex4Report == -1)
        {
            _nIndex4Report = createClient4GS();
        }
        registerCallBack4Report(connectDelegate4Report,
                disconnectDelegate4Report,
                dataRecvDelegate4Report);
        connectSvr4Report(ip, port, udpPort);
    }

    public static void DisconnectSvr4Report()
    {
        disconnectSvr4Report();
    }
}
