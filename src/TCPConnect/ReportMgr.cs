/*
 * Manages a second TCP connection through the Report entry points of TcpWrapper: it connects with
 * a 20-second countdown, then sends a raw gateway line and a book-route notify. After that it
 * packs every message as CCSHead plus an encrypted MsgHead and body in one shared static buffer.
 * Messages sent while offline, or whose send fails, are queued in lstDataNotSent and resent on the
 * next connect, with message 33901 (kept in reqLogin) going first. Callbacks wait in
 * _dicCacheSentData keyed by message ID. Update times them out after five seconds, and a received
 * message whose ID has no pending request goes to OnBroadCastCallback.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using System.Runtime.InteropServices;
using tsf4g_tdr_csharp;

namespace TCPConnect
{
    /// <summary>
    /// ReportMgr负责管理登陆相关的连接
    /// </summary>
    class ReportMgr : MonoBehaviour
    {
        /// <summary>
        /// One queued message with everything Send needs to pack it again after a reconnect; the
        /// callback is not kept here because it stays in _dicCacheSentData.
        /// </summary>
        private class RequestInfo
        {
            public UInt16 shMsgID;
            public SvrMsgType msgType;
            public tsf4g_csharp_interface msgPara;
        }
        /// <summary>
        /// Filled by Send while disconnected or when InnerSend fails, and emptied by
        /// ResendNotSentData; Update also drops entries whose message ID timed out.
        /// </summary>
        List<RequestInfo> lstDataNotSent = new List<RequestInfo>();
        private void CacheNotSentData(UInt16 shMsgID, SvrMsgType msgType, tsf4g_csharp_interface msgPara)
        {
            RequestInfo info = new RequestInfo();
            info.shMsgID = shMsgID;
            info.msgType = msgType;
            info.msgPara = msgPara;
            lstDataNotSent.Add(info);
        }

        /// <summary>
        /// Removes every queued entry with this ID, not just the first; matches are collected first
        /// so that removing from the list does not shift indexes under the scan.
        /// </summary>
        private void RemoveNotSentData(UInt16 shMsgID)
        {
            List<RequestInfo> lstInfoRemove = new List<RequestInfo>();
            for (int i = 0; i < lstDataNotSent.Count; i++)
            {
                if (lstDataNotSent[i].shMsgID == shMsgID)
                {
                    lstInfoRemove.Add(lstDataNotSent[i]);
                }
            }

            for (int i = 0; i < lstInfoRemove.Count; i++)
            {
                lstDataNotSent.Remove(lstInfoRemove[i]);
            }
        }

        /// <summary>
        /// Runs from OnConnectSucceed after bConnected is set and the handshakes are out. The queue
        /// is copied and cleared first because Send re-queues any message whose send fails again,
        /// and that must not land in the list being walked.
        /// </summary>
        private void ResendNotSentData()
        {
            List<RequestInfo> lstTempData = new List<RequestInfo>();
            lstTempData.AddRange(lstDataNotSent);
            lstDataNotSent.Clear();

            // Only the first queued 33901 entry is pulled ahead and becomes reqLogin; removing it
            // is safe because the loop breaks at once, and any later duplicate stays in order
            // below.
            bool bLoginResend = false;
            for (int i = 0; i < lstTempData.Count; i++)
            {
                RequestInfo info = lstTempData[i];
                if (info != null && info.shMsgID == 33901)
                {
                    this.Send(info.shMsgID, info.msgType, info.msgPara, null);
                    reqLogin = info;
                    bLoginResend = true;
                    lstTempData.Remove(info);
                    break;
                }
            }

            // With no queued login, the last remembered one is sent again, so every reconnect
            // repeats it: a login sent while connected, then a dropped link, is resent before the
            // other queued messages.
            if (!bLoginResend && reqLogin != null)
            {
                this.Send(reqLogin.shMsgID, reqLogin.msgType, reqLogin.msgPara, null);
            }

             // Remaining messages keep their original queue order; they pass a null callback so no
             // new pending entry is made, and any callback registered by the first Send is still
             // waiting in _dicCacheSentData.
             for (int i = 0; i < lstTempData.Count; i++)
            {
                RequestInfo info = lstTempData[i];
                if (info != null)
                {
                    this.Send(info.shMsgID, info.msgType, info.msgPara, null);
                }
            }
        }


        /// <summary>
        /// Seconds a pending callback may wait before Update reports Protocal_TimeOut for it.
        /// </summary>
        public const float _sendPackageTimeOut = 5f;

        public delegate void OnConnectSucceedDelegate();
        public delegate void OnConnectFailDelegate();
        public delegate void OnConnectTimeOutDelegate();
        public delegate void OnConnectLost();
        /// <summary>
        /// buffer holds the bytes after CCSHead and MsgHead on success, and is null on timeout or
        /// failure.
        /// </summary>
        public delegate void OnRecvDelegate(ProtocalResult res, UInt16 shMsgID, byte[] buffer);
        public OnConnectSucceedDelegate onConnectSucceed;//成功连接
        public OnConnectFailDelegate onConnectFail;
        public OnConnectTimeOutDelegate onConnectTimeOut;
        public delegate void OnBroadCast(UInt16 shMsgID, byte[] buffer);
        /// <summary>
        /// Gets every received message whose ID has no pending request in _dicCacheSentData.
        /// </summary>
        public event OnBroadCast OnBroadCastCallback;
        public OnConnectLost onConnectLost;

        #region parameter
        /// <summary>
        /// Countdown in seconds, above zero only while a connect is pending; ConnectSvr sets it to
        /// MaxConnectTimeOut, and success or failure resets it to 0.
        /// </summary>
        private float _ConnectTimeOut = 0f;
        private const float MaxConnectTimeOut = 20f;
        /// <summary>
        /// A pending callback; _startTime is Time.time when it was registered.
        /// </summary>
        private class RequestData
        {
            public float _startTime;
            public OnRecvDelegate _callback;
        }
        private const int msgBufferLen = 1024;
        /// <summary>
        /// Shared static output buffer for every packed message, so a whole packet must fit in 1024
        /// bytes and each Send overwrites the last; InnerSend copies it out before returning.
        /// </summary>
        private static byte[] msgBuffer = new byte[msgBufferLen];
        /// <summary>
        /// Static, so it is shared by all instances; it grows by one for each Send made while
        /// connected, including ones that later fail to pack.
        /// </summary>
        private static int _iSeq = 0;
        #endregion


        #region attribute
        private bool bConnected = false;//当前的状态
        /// <summary>
        /// Keyed by message ID, not by sequence, so two outstanding requests with one ID share an
        /// entry and the newer callback replaces the older.
        /// </summary>
        private Dictionary<UInt16, RequestData> _dicCacheSentData = new Dictionary<UInt16, RequestData>();
        #endregion

        /// <summary>
        /// The message resent first on every connect; set by SendEx for ID 33901 and by
        /// ResendNotSentData.
        /// </summary>
        private RequestInfo reqLogin = null;

        #region singleton
        private static ReportMgr _instance = null;

        /// <summary>
        /// The last constructed instance becomes Instance and owns the three Report callbacks of
        /// TcpWrapper; Instance is null until one exists.
        /// </summary>
        public ReportMgr()
        {

            _instance = this;


            TcpWrapper._OnServerConnectedCallback4Report = OnSvrConnected;
            TcpWrapper._OnServerDataReceivedCallback4Report = OnSvrDataRecevied;
            TcpWrapper._OnServerDisconnectedCallback4Report = OnSvrDisconnect;
        }
        public static ReportMgr Instance
        {
            get
            {
                return _instance;
            }
        }
        #endregion
        #region public interface
        /// <summary>
        /// Each frame, this runs the connect countdown, expires stale callbacks, then calls
        /// process4Report.
        /// </summary>
        public void Update()
        {
            if (_ConnectTimeOut > 0)
            {
                // Fires once when the countdown crosses zero, then clamps it to 0 so it cannot
                // fire again: 0.01 left minus a 0.016 frame gives -0.006, set to 0 and reported.
                _ConnectTimeOut -= Time.deltaTime;
                if (_ConnectTimeOut <= 0)
                {
                    _ConnectTimeOut = 0;
                    this.OnConnectTimeOut();
                }
            }

            // Expired keys are gathered first because removing from a Dictionary while enumerating
            // it throws.
            List<UInt16> arrTempRecord = new List<ushort>();
            var enu = _dicCacheSentData.GetEnumerator();
            while (enu.MoveNext())
            {
                var item = enu.Current;
                // Strictly more than five seconds: a request cached at time 10.0 expires on the
                // first frame after 15.0, say 15.2.
                if (Time.time - item.Value._startTime > _sendPackageTimeOut)
                {
                    arrTempRecord.Add(item.Key);
                }
            }

            for (int i = 0; i < arrTempRecord.Count; i++)
            {
                // The entry and any queued copy of the message are dropped first, so it is not
                // resent after a reconnect; then the timed-out callback gets a null buffer, and a
                // retry it sends with the same id stays pending.
                RequestData request = _dicCacheSentData[arrTempRecord[i]];
                _dicCacheSentData.Remove(arrTempRecord[i]);

                RemoveNotSentData(arrTempRecord[i]);
                if (request._callback != null)
                {
                    request._callback(ProtocalResult.Protocal_TimeOut, arrTempRecord[i], null);
                }
            }

            arrTempRecord.Clear();

            TcpWrapper.process4Report();
        }

        #endregion


        //外部接口
        public void ConnectSvr(string ip, int port)
        {
            Log.Debug("[ConnectMgr]ConnectSvr " + ip + ":" + port.ToString());
            bool bRes = true;
            // The same port is passed twice; only the countdown decides when onConnectTimeOut
            // fires if OnSvrConnected never arrives.
            TcpWrapper.ConnectSvr4Report(ip, port, port);//连接服务器
            _ConnectTimeOut = MaxConnectTimeOut;
            if (!bRes)
            {
                Utils.RunNextFrame(this, () => { OnConnectFail(); }, 0);
            }

        }

        public void DisconnectSvr()
        {
            Log.Debug("[ConnectMgr]DisconnectSvr");
            // bConnected is left alone here; it only changes when OnSvrDisconnect runs.
            TcpWrapper.DisconnectSvr4Report();
        }

        #region 通知发送后续流程

        private void OnConnectTimeOut()
        {
            if (onConnectTimeOut != null)
            {
                onConnectTimeOut();
            }
        }


        /// <summary>
        /// Order matters: bConnected is set before sending so Send takes the connected path, the
        /// gateway line and book-route go out before anything else, and listeners run before the
        /// queue is replayed, so what they send goes ahead of queued messages.
        /// </summary>
        private void OnConnectSucceed()
        {
            _ConnectTimeOut = 0f;
            bConnected = true;
            SendTGWHost();
            SendBookRouter();
        
            if (onConnectSucceed != null)
            {
                onConnectSucceed();
            }
         
            ResendNotSentData();
        }

        private void OnConnectFail()
        {
            _ConnectTimeOut = 0f;
            if (onConnectFail != null)
            {
                onConnectFail();
            }
        }
        #endregion
        #region 发送接口

        /// <summary>
        /// Sent raw through InnerSend with no CCSHead, encryption or queueing, and its send result
        /// is ignored; the text is a fixed host and port line followed by a blank line.
        /// </summary>
        private void SendTGWHost()
        {
            int svrID = GameStateCenter.Instance.gameSvrID;
            string host = "report-gateway.example";
            int hostPort = 10001;
            string strHost = "tgw_l7_forward\r\nHost: " + host + ":" + hostPort.ToString() + "\r\n\r\n";
            Log.Debug("[ConnectMgr]SendTGWHost:" + strHost);
            byte[] buffer = Utils.ToBytes(strHost);
            InnerSend(buffer, buffer.Length);
        }

        /// <summary>
        /// UIN and server ID are filled only when GameStateCenter exists, otherwise they keep their
        /// defaults; no callback is passed, so no reply is tracked.
        /// </summary>
        private void SendBookRouter()
        {
            BookRouter.CReqBookRoutePara para = new BookRouter.CReqBookRoutePara();
            GameStateCenter center = GameStateCenter.Instance;
            if (center != null)
            {
                para.dwUin = center.uiMyUIN;
                para.wSvrID = (UInt16)center.gameSvrID;
            }
            para.wRouteInfoLen = 4;
            para.wRouteType = 1;
            para.wSvrType = 339;
            string strLog = "dwUin:" + para.dwUin.ToString() + ";";
            strLog = strLog + "wRouteType:" + para.wRouteType.ToString() + ";";
            strLog = strLog + "wSvrType:" + para.wSvrType.ToString() + ";";
            strLog = strLog + "wSvrID:" + para.wSvrID.ToString();
            Log.Debug("[ConnectMgr]SendBookRouter:" + strLog);
            SendBookRoot((UInt16)TDR.TDRMsgID.ID_C2S_BOOK_ROUTE, para, null);
        }

        /// <summary>
        /// Body flag 0x11 has bit 0 set, so Send always takes its encrypted branch; the option
        /// bytes are the base64-decoded skey, with their count stored in one byte.
        /// </summary>
        private void FillCCSHead(CCSHead ccsHead)
        {
            ccsHead.m_nVer = 0;
            ccsHead.m_iSeq = -1;
            ccsHead.m_nDialogID = -3;
            ccsHead.m_iUin = GameStateCenter.Instance.uiMyUIN;
            ccsHead.m_byBodyFlag = 0x11;
            GameStateCenter center = GameStateCenter.Instance;
            if (center != null)
            {
                ccsHead.m_abyOption = Convert.FromBase64String(center.skey);
                ccsHead.m_byOptLength = (byte)ccsHead.m_abyOption.Length;
            }
        }

        /// <summary>
        /// Sends as a notify rather than a request.
        /// </summary>
        public void SendBookRoot(UInt16 shMsgID, tsf4g_csharp_interface msgPara, OnRecvDelegate d)
        {
            Send(shMsgID, SvrMsgType.eumSvrMsgTypeNotify, msgPara, d);
        }

        /// <summary>
        /// A 33901 message is also remembered in reqLogin, so it is resent on every later connect
        /// even after it went out.
        /// </summary>
        public void SendEx(UInt16 shMsgID, tsf4g_csharp_interface msgPara, OnRecvDelegate d)
        {
            if (shMsgID == 33901)
            {
                RequestInfo info = new RequestInfo();
                info.msgPara = msgPara;
                info.msgType = SvrMsgType.eumSvrMsgTypeRequest;
                info.shMsgID = shMsgID;
                reqLogin = info;
            }
            Send(shMsgID, SvrMsgType.eumSvrMsgTypeRequest, msgPara, d);
        }

        /// <summary>
        /// A second request with the same ID is only logged and then overwrites the first,
        /// restarting its five-second clock.
        /// </summary>
        private void CacheIt(UInt16 iMsgID, OnRecvDelegate d)
        {
            RequestData rdata = new RequestData();
            rdata._startTime = Time.time;
            rdata._callback = d;
            if (_dicCacheSentData.ContainsKey(iMsgID))
            {
                Log.Debug("[ConnectMgr] try to recache a request)");
            }
            _dicCacheSentData[iMsgID] = rdata;
        }

        /// <summary>
        /// When connected, this packs CCSHead into msgBuffer, then MsgHead, a length field and the
        /// body, either plain or encrypted, and rewrites the total length into CCSHead. When
        /// offline, it queues the message and still registers the callback, so the caller gets a
        /// reply after resend or a timeout after five seconds.
        /// </summary>
        public void Send(UInt16 shMsgID, SvrMsgType msgType, tsf4g_csharp_interface msgPara, OnRecvDelegate d)
        {
            if (bConnected)//发送之前先检查是否连接正常
            {
                _iSeq++;//所有请求全局请求序列递增
                MsgHead msgHead = new MsgHead();
                msgHead.m_shMsgID = shMsgID;
                msgHead.m_shMsgType = (short)msgType;
                msgHead.m_iMsgSeq = _iSeq;
                msgHead.m_bSrcFE = 0;
                msgHead.m_bDstFE = 1;
                msgHead.m_shSrcID = -1;
                msgHead.m_shDstID = -1;
                CCSHead ccsHead = new CCSHead();
                FillCCSHead(ccsHead);

                // Writing starts at offset 0 of the shared msgBuffer.
                TdrWriteBuf ios = new TdrWriteBuf(ref msgBuffer, msgBuffer.Length);

                TdrError.ErrorType iRet = ccsHead.pack(ref ios);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    Log.Debug("[SendEx] pack CCSHead failed!");
                    NotifySendFail(shMsgID, d);
                    return;
                }

                int iLen = 0;
                // Plain path, taken only when bit 0 of the body flag is clear.
                if ((ccsHead.m_byBodyFlag & 0x01) == 0)
                {

                    iRet = msgHead.pack(ref ios);
                    if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Log.Debug("[SendEx] pack msgHead failed!");
                        NotifySendFail(shMsgID, d);
                        return;
                    }
                    byte[] otherBuffer = new byte[msgBufferLen];

                    iRet = msgPara.pack(ref otherBuffer, otherBuffer.Length, ref iLen);

                    // The length field counts its own two bytes: a 30-byte body writes 32.
                    ios.writeInt16((Int16)(iLen + 2));
                    // The body is copied after the length field, but ios does not count it, so its
                    // length is added by hand below.
                    Array.Copy(otherBuffer, 0, msgBuffer, ios.getUsedSize(), iLen);//逻辑包体,可能是压缩后的

                    if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Log.Debug("[InnerSend] pack msgPara failed!");
                        NotifySendFail(shMsgID, d);
                        return;
                    }

                    // Total is headers plus length field plus body; packLength writes that total
                    // into the CCSHead already at the start of msgBuffer.
                    iLen = ios.getUsedSize() + iLen;
                    ccsHead.packLength(ref msgBuffer, msgBufferLen, (UInt16)iLen);
                }
                else
                {
                    // MsgHead and body are built in a separate buffer because this whole block is
                    // encrypted and then placed after CCSHead.
                    byte[] tmpBuffer = new byte[msgBufferLen];
                    TdrWriteBuf head = new TdrWriteBuf(ref tmpBuffer, tmpBuffer.Length);
                    iRet = msgHead.pack(ref head);
                    if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Log.Debug("[SendEx] pack msgHead failed!");
                        NotifySendFail(shMsgID, d);
                        return;
                    }

                    int iBodyLen = 0;

                    byte[] tmpBodyBuffer = new byte[msgBufferLen];

                    iRet = msgPara.pack(ref tmpBodyBuffer, tmpBodyBuffer.Length, ref iBodyLen);
                    // Both branches write the same value, body length plus 2.
                    if (msgType == SvrMsgType.eumSvrMsgTypeRequest)
                    {
                        head.writeInt16((Int16)(iBodyLen + 2));
                    }
                    else
                    {
                        head.writeInt16((Int16)(iBodyLen + 2));
                    }
                    Array.Copy(tmpBodyBuffer, 0, tmpBuffer, head.getUsedSize(), iBodyLen);//逻辑包体,可能是压缩后的

                    if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Log.Debug("[InnerSend] pack msgPara failed!");
                        NotifySendFail(shMsgID, d);
                        return;
                    }

                    // Plaintext length is MsgHead plus the 2-byte field plus the body.
                    iLen = head.getUsedSize() + iBodyLen;

                    //把数据压缩加密起来
                    IntPtr EncodeInBuffer = Marshal.AllocHGlobal(iLen);
                    Marshal.Copy(tmpBuffer, 0, EncodeInBuffer, iLen);

                    // The key is the base64-decoded enckey, zero-padded to 16 bytes: an 8-byte key
                    // leaves bytes 8 to 15 zero.
                    byte[] tmpDesKey = Convert.FromBase64String(GameStateCenter.Instance.enckey);//base64解码
                    byte[] desKey = new byte[16];
                    for (int i = 0; i < 16; i++)
                    {
                        desKey[i] = 0x0;
                    }
                    Array.Copy(tmpDesKey, 0, desKey, 0, tmpDesKey.Length);
                    IntPtr desKeyBytes = Marshal.AllocHGlobal(desKey.Length);
                    Marshal.Copy(desKey, 0, desKeyBytes, desKey.Length);

                    // Output space is msgBufferLen bytes; EncodeLen is filled by the native call.
                    IntPtr EncodeOutBuffer = Marshal.AllocHGlobal(msgBufferLen);
                    int EncodeLen = 0;
                    TcpWrapper.enCryptData4GS(EncodeInBuffer, iLen, desKeyBytes, EncodeOutBuffer, ref EncodeLen);
                    // The ciphertext goes into msgBuffer right after CCSHead, replacing nothing
                    // before it.
                    Marshal.Copy(EncodeOutBuffer, msgBuffer, ios.getUsedSize(), EncodeLen);

                    Marshal.FreeHGlobal(EncodeInBuffer);
                    Marshal.FreeHGlobal(desKeyBytes);
                    Marshal.FreeHGlobal(EncodeOutBuffer);

                    iLen = ios.getUsedSize() + EncodeLen;

                    ccsHead.packLength(ref msgBuffer, msgBufferLen, (UInt16)iLen);
                }

                Log.Debug("[ConnectMgr]sendEx shMsgID:" + shMsgID.ToString());
                // On a failed send the message is queued for the next connect, and the link is
                // closed and handled as lost here; the callback is still cached below, so a reply
                // or a timeout follows.
                bool bRes = InnerSend(msgBuffer, iLen);
                if (!bRes)
                {
                    CacheNotSentData(shMsgID, msgType, msgPara);
                    DisconnectSvr();
                    OnSvrDisconnect();
                }
                //cache the request
                if (d != null)
                {
                    CacheIt(shMsgID, d);
                }
            }
            else
            {
                CacheNotSentData(shMsgID, msgType, msgPara);
                if (d != null)
                {
                    CacheIt(shMsgID, d);
                }
            }
        }

        /// <summary>
        /// Reports Protocal_Fail through Utils.RunNextFrame rather than calling d inside Send; the
        /// failure paths return before CacheIt, so no timeout follows as well.
        /// </summary>
        private void NotifySendFail(UInt16 shMsgID, OnRecvDelegate d)
        {
            //通知外部接口，发送失败
            Utils.RunNextFrame(this, () =>
            {
                if (d != null)
                {
                    d(ProtocalResult.Protocal_Fail, shMsgID, null);
                }
            }, 0);
        }

        /// <summary>
        /// Copies the bytes to unmanaged memory for sendData4Report and frees them after the call;
        /// the result is what TcpWrapper returns.
        /// </summary>
        private bool InnerSend(byte[] buffer, int len)
        {
            bool bRes = false;
            IntPtr request = Marshal.AllocHGlobal(len);
            Marshal.Copy(buffer, 0, request, len);
            bRes = TcpWrapper.sendData4Report(request, len);
            Marshal.FreeHGlobal(request);

            return bRes;
        }

        #endregion


        #region 连接回掉
        //成功连接
        private void OnSvrConnected()
        {
            this.OnConnectSucceed();
        }



        //收到消息，解包转发
        private void OnSvrDataRecevied(byte[] data, int delay)
        {
            //解包
            Log.Debug("[ConnectMgr]OnSvrDataRecevied:" + data.Length.ToString());
            // CCSHead and then MsgHead are read from the start; iHeadLen is the bytes both used,
            // and the rest is the payload: 120 bytes with 40 of headers leaves 80.
            TdrReadBuf os = new TdrReadBuf(ref data, data.Length);
            CCSHead ccsHead = new CCSHead();
            TdrError.ErrorType iRet = ccsHead.unpack(ref os);
            if (iRet == TdrError.ErrorType.TDR_NO_ERROR)
            {
                MsgHead msgHead = new MsgHead();
                iRet = msgHead.unpack(ref os);
                if (iRet == TdrError.ErrorType.TDR_NO_ERROR)
                {
                    int iHeadLen = os.getUsedSize();
                    //响应
                    if (_dicCacheSentData.ContainsKey(msgHead.m_shMsgID))
                    {
                        Log.Debug("[ConnectMgr]As A Response");

                        RequestData request = _dicCacheSentData[msgHead.m_shMsgID];
                        _dicCacheSentData.Remove(msgHead.m_shMsgID);

                        if (request._callback != null)
                        {
                            byte[] tmpBuffer = new byte[data.Length - iHeadLen];
                            Array.Copy(data, iHeadLen, tmpBuffer, 0, data.Length - iHeadLen);
                            request._callback(ProtocalResult.Protocal_Succeed, msgHead.m_shMsgID, tmpBuffer);
                        }
                    }
                    //通知
                    else
                    {
                        Log.Debug("[ConnectMgr]As A Notify" + msgHead.m_shMsgID.ToString());

                        // Without a listener, a message with no pending request is dropped.
                        if (OnBroadCastCallback != null)
                        {
                            byte[] tmpBuffer = new byte[data.Length - iHeadLen];
                            Array.Copy(data, iHeadLen, tmpBuffer, 0, data.Length - iHeadLen);

                            OnBroadCastCallback(msgHead.m_shMsgID, tmpBuffer);
                        }
                    }
                }
                else
                {
                    // Packets that fail to unpack are only logged; any pending request for them
                    // later times out in Update.
                    Log.Debug("[ConnectMgr] recv a package but fail to unpack it's MsgHead");
                }
            }
            else
            {
                Log.Debug("[ConnectMgr] recv a package but fail to unpack it's CCSHead");
            }



        }

        //掉了
        private void OnSvrDisconnect()
        {
            // Later Send calls now queue instead of sending; pending callbacks are not cleared and
            // time out in Update. This runs from TcpWrapper and from Send's failure path.
            bConnected = false;
            if (onConnectLost != null)
            {
                onConnectLost();
            }
        }
        #endregion
    }
}
