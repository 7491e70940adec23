/*
 * Runs the client side of one game-server TCP session on top of the native TcpWrapper calls: it
 * frames outgoing messages, matches replies to callbacks, times out unanswered requests and queues
 * messages that could not be sent. Send builds each message in the shared static msgBuffer as a
 * CCSHead followed by a plain or encrypted block holding MsgHead, a 2-byte length and the packed
 * body, then backpatches the total length through packLength. Callbacks wait in _dicCacheSentData,
 * keyed by message ID, until OnSvrDataRecevied gets a packet with that ID or Update expires them
 * after _sendPackageTimeOut seconds. Messages sent while disconnected, or whose send fails, wait
 * in lstDataNotSent; OnConnectSucceed resends them after the routing setup messages.
 */
using UnityEngine;
using System;
using tsf4g_tdr_csharp;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TCPConnect
{
    class ConnectMgr : MonoBehaviour
    {
        /// <summary>
        /// One queued outgoing message, kept with its parameters so it can be packed again after a
        /// reconnect.
        /// </summary>
        private class RequestInfo
        {
            public ushort shMsgID;
            public SvrMsgType msgType;
            public tsf4g_csharp_interface msgPara;
        }

        /// <summary>
        /// Pending reply entry: the Time.time at which the request was recorded, and the callback
        /// to run on reply or timeout.
        /// </summary>
        private class RequestData
        {        
            public float _startTime;
            public OnRecvDelegate _callback;
        }

        /// <summary>
        /// Shared by every Send call. Each call overwrites it from offset 0, so its contents are
        /// valid only until the next Send.
        /// </summary>
        private static byte[] msgBuffer = new byte[1024];
        /// <summary>
        /// Incremented once per connected Send, before packing, and written as MsgHead.m_iMsgSeq;
        /// being static, it is shared by all instances.
        /// </summary>
        private static int _iSeq = 0;

        public delegate void OnBroadCast(ushort shMsgID, byte[] buffer);

        public delegate void OnRecvDelegate(ProtocalResult res, ushort shMsgID, byte[] buffer);

        public delegate void OnConnectSucceedDelegate();
        public OnConnectSucceedDelegate onConnectSucceed;

        public delegate void OnConnectFailDelegate();
        public OnConnectFailDelegate onConnectFail;


        public delegate void OnConnectTimeOutDelegate();
        public OnConnectTimeOutDelegate onConnectTimeOut;

        public delegate void OnConnectLost();
        public OnConnectLost onConnectLost;

        /// <summary>
        /// Seconds left before a connect attempt counts as timed out; 0 means no attempt is being
        /// timed.
        /// </summary>
        private float _ConnectTimeOut;
        private const float MaxConnectTimeOut = 20f;

        private const int msgBufferLen = 1024;
        public const float _sendPackageTimeOut = 5f;

        private const ushort LoginXGameMsgID = 33901;

        private bool bConnected = false;


        // 自动登录相关的数据
        private System.Collections.Generic.List<RequestInfo> lstDataNotSent = new System.Collections.Generic.List<RequestInfo>();
        /// <summary>
        /// The last login request, kept so ResendNotSentData can send it again after a reconnect
        /// even when it was not queued.
        /// </summary>
        private RequestInfo reqLogin = null;


        



        private static ConnectMgr _instance;
        /// <summary>
        /// Keyed by message ID only, so there is at most one pending callback per ID; a second
        /// CacheIt for the same ID replaces the first.
        /// </summary>
        private Dictionary<ushort, RequestData> _dicCacheSentData = new Dictionary<ushort, RequestData>();

        public event OnBroadCast OnBroadCastCallback;

        /// <summary>
        /// Records this object as the static Instance and points the TcpWrapper connect, data and
        /// disconnect hooks at this object's handlers; the last object constructed wins.
        /// </summary>
        public ConnectMgr()
        {
            _instance = this;

            TcpWrapper._OnServerConnectedCallback4GS = OnSvrConnected;
            TcpWrapper._OnServerDataReceivedCallback4GS = OnSvrDataRecevied;
            TcpWrapper._OnServerDisconnectedCallback4GS = OnSvrDisconnect;
        }

        private void CacheNotSentData(ushort shMsgID, SvrMsgType  msgType, tsf4g_csharp_interface msgPara)
        {
            RequestInfo ri = new RequestInfo();
            ri.shMsgID = shMsgID;
            ri.msgType = msgType;
            ri.msgPara = msgPara;
            lstDataNotSent.Add(ri);
        }

        /// <summary>
        /// Removes every queued entry with the given ID. Matches are collected first, because
        /// removing entries while indexing forward would skip some of them.
        /// </summary>
        private void RemoveNotSentData(ushort shMsgID)
        {

            System.Collections.Generic.List<RequestInfo> lstData = new System.Collections.Generic.List<RequestInfo>();
            for (int i = 0; i < lstDataNotSent.Count; i++)
            {
                if (lstDataNotSent[i].shMsgID == shMsgID)
                {
                    lstData.Add(lstDataNotSent[i]);
                }
            }

            for (int i = 0; i < lstData.Count; i++)
            {
                lstDataNotSent.Remove(lstData[i]);
            }
        }

        /// <summary>
        /// Callback used for a resent login. The payload after MsgHead starts with the 2-byte
        /// length field that Send writes before the body, so that field is read and skipped before
        /// the login response is unpacked. On a non-success result or any unpack failure, the
        /// player ID stays unchanged.
        /// </summary>
        private void OnAutoLoginProcesser(ProtocalResult res, ushort shMsgID, byte[] buffer)
        {
           
            if (res == ProtocalResult.Protocal_Succeed)
            {
                TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, buffer.Length);
                Int16 nTotalLen = 0;
                TdrError.ErrorType iRet = srcBuf.readInt16(ref nTotalLen);
                if (iRet != 0)
                {
                    return;
                }
                FrontierSvr.CRspLoginXGame loginResp = new FrontierSvr.CRspLoginXGame();
                iRet = loginResp.unpack(ref srcBuf);
                if (iRet != 0)
                {
                    return;
                }
                Log.Debug("[自动登录] 返回playerid " + loginResp.iPlayerID.ToString());
                GameStateCenter.Instance.iPlayerID = loginResp.iPlayerID;
            }
        }



        /** 重要协议的data发送失败转存 */
        private void ResendNotSentData()
        {

            // The queue is copied and cleared before sending, because Send queues a message again
            // if it still cannot go out. Iterating the live list would then meet its own re-added
            // entries.
            System.Collections.Generic.List<RequestInfo> lstData = new System.Collections.Generic.List<RequestInfo>();
            lstData.AddRange(lstDataNotSent);

            lstDataNotSent.Clear();

            bool bDetectLogin = false;
            for (int i = 0; i < lstData.Count; i++)
            {
                RequestInfo ri = lstData[i];

                // Only the first login message found is sent here, ahead of the rest, so the
                // server gets the login before the other queued requests.
                if (ri != null && ri.shMsgID == LoginXGameMsgID)
                {
                    //这里特殊处理
                    OnRecvDelegate d = OnAutoLoginProcesser;
                    // If a caller's callback for the login ID is still pending, no new callback is
                    // passed. Send then leaves the caller's callback in place instead of replacing
                    // it with OnAutoLoginProcesser.
                    if (HasCache(ri.shMsgID))
                    {
                        d = null;
                    }
                    Send(ri.shMsgID, ri.msgType, ri.msgPara, d);
                    reqLogin = ri;
                    bDetectLogin = true;
                    lstData.Remove(ri);
                    break;

                }

            }

            // When no login was queued, the remembered login request is still resent first with no
            // callback, so each resend batch begins with a login whenever one was sent before.
            if (!bDetectLogin && null != reqLogin)
            {
                Send(reqLogin.shMsgID, reqLogin.msgType, reqLogin.msgPara, null);
            }

            // The remaining messages go out without callbacks; callbacks cached by their original
            // Send calls stay in _dicCacheSentData and still fire on a reply or a timeout.
            for (int i = 0; i < lstData.Count; i++)
            {
                RequestInfo ri = lstData[i];
                if (null != ri)
                {
                    Send(ri.shMsgID, ri.msgType, ri.msgPara, null);
                }
            }
        }




        public static ConnectMgr Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Per frame, this counts down the connect timer, expires pending requests and then calls
        /// TcpWrapper.process4GS last.
        /// </summary>
        public void Update()
        {
            // Example: after ConnectSvr sets 20, the counter crosses 0 after about 20 seconds of
            // frame time, is clamped to 0, and onConnectTimeOut fires once. OnConnectSucceed sets
            // it to 0 first if the connection comes up in time.
            if (_ConnectTimeOut > 0)
            {
                _ConnectTimeOut -= Time.deltaTime;
                if (_ConnectTimeOut <= 0)
                {
                    _ConnectTimeOut = 0;
                    OnConnectTimeOut();
                }
            }

            // Expired keys are gathered first and removed afterwards, because changing a
            // Dictionary while enumerating it throws.
            List<ushort> lstTimeOutSessions = new List<ushort>();
            var it = _dicCacheSentData.GetEnumerator();
            while (it.MoveNext())
            {
                KeyValuePair<ushort, RequestData> p = it.Current;
                // Example: a request cached at Time.time 10.0 expires on the first frame after
                // 15.0, because the gap must exceed 5 seconds.
                if (Time.time - p.Value._startTime > _sendPackageTimeOut)
                {
                    lstTimeOutSessions.Add(p.Key);
                }

            }

            for (int i = 0; i < lstTimeOutSessions.Count; i++)
            {
                // A timed-out request is also dropped from the resend queue, so a message queued
                // while disconnected is abandoned once its callback has reported Protocal_TimeOut.
                RequestData rd = _dicCacheSentData[lstTimeOutSessions[i]];
                _dicCacheSentData.Remove(lstTimeOutSessions[i]);
                //从失败数据中移除
                this.RemoveNotSentData(lstTimeOutSessions[i]);

                if (rd._callback != null)
                {
                    rd._callback(ProtocalResult.Protocal_TimeOut, lstTimeOutSessions[i], null);
                }
            }

            lstTimeOutSessions.Clear();

            TcpWrapper.process4GS();
        }


        private void OnConnectTimeOut()
        {
            if (onConnectTimeOut != null)
            {
                onConnectTimeOut();
            }
        }
        /// <summary>
        /// bConnected must be set before the two setup sends, because Send only packs messages
        /// while connected. The forwarding header goes out first, then the route booking, then
        /// subscribers are told, and only then are queued messages resent.
        /// </summary>
        private void OnConnectSucceed()
        {

            _ConnectTimeOut = 0;
            bConnected = true;
            SendTGWHost();
            SendBookRouter();

            if (onConnectSucceed != null)
            {
                onConnectSucceed();
            }

            //重连成功后 向服务器发上上次发失败的数据 恢复连接
            this.ResendNotSentData();
        }

        private void OnConnectFail()
        {
            _ConnectTimeOut = 0;
            if (onConnectFail != null)
            {
                onConnectFail();
            }
        }

        /// <summary>
        /// Starts the 20-second connect timer after asking TcpWrapper to connect; the same port
        /// value is passed for both port arguments.
        /// </summary>
        public void ConnectSvr(string ip, int port)
        {
            Log.Debug("[ConnectMgr]ConnectSvr " + ip + ":" + port);
            TcpWrapper.ConnectSvr4GS(ip, port, port);
            _ConnectTimeOut = MaxConnectTimeOut;
        }

        public void DisconnectSvr()
        {
            Log.Debug("[ConnectMgr]DisconnectSvr");
            TcpWrapper.DisconnectSvr4GS();
        }



        /// <summary>
        /// Sends a plain-text forwarding header, built from a fixed host and port, straight through
        /// InnerSend without CCSHead or MsgHead framing. OnConnectSucceed calls it first, so it
        /// comes before every framed message of the session.
        /// </summary>
        private void SendTGWHost()
        {
            int gameSvrID = GameStateCenter.Instance.gameSvrID;
            string host = "gateway.game-server.example";
            int port = 10001;
            string strHostMsg = "tgw_l7_forward\r\nHost: " + host + ":" + port + "\r\n\r\n";
            Log.Debug("[ConnectMgr]SendTGWHost:" + strHostMsg);
            byte[] arr = Utils.ToBytes(strHostMsg);

            InnerSend(arr, arr.Length);
        }

        /// <summary>
        /// Route fields other than UIN and server ID are fixed. When GameStateCenter.Instance is
        /// null, dwUin and wSvrID keep their defaults. The request goes out as a notify with no
        /// callback, so no reply is awaited.
        /// </summary>
        private void SendBookRouter()
        {
            BookRouter.CReqBookRoutePara para = new BookRouter.CReqBookRoutePara();
            GameStateCenter gs = GameStateCenter.Instance;
            if (gs != null)
            {
                para.dwUin = gs.uiMyUIN;
                para.wSvrID = (ushort)gs.gameSvrID;
            }
    

            para.wRouteInfoLen = 4;
            para.wRouteType = 1;
            para.wSvrType = 339;

            string str = "dwUin:" + para.dwUin + ";";
            str += "wRouteType:" + para.wRouteType + ";";
            str += "wSvrType:" + para.wSvrType + ";";            
            str += "wSvrID:" + para.wSvrID + "";
            Log.Debug("[ConnectMgr]SendBookRouter:" + str);


            this.SendBookRoot((ushort)TDR.TDRMsgID.ID_C2S_BOOK_ROUTE, para, null);
        }

        /// <summary>
        /// Leaves m_nTotalLength at 0 for packLength to fill in later. Body flag 0x11 has bit 0
        /// set, which makes Send take its encrypted branch; the option bytes are the Base64-decoded
        /// skey, and m_byOptLength is their count.
        /// </summary>
        private void FillCCSHead(CCSHead ccsHead)
        {
            ccsHead.m_nVer = 0;
            ccsHead.m_iSeq = -1;
            ccsHead.m_nDialogID = -3;
            ccsHead.m_iUin = GameStateCenter.Instance.uiMyUIN;
            ccsHead.m_byBodyFlag = 0x11;
            GameStateCenter gc = GameStateCenter.Instance;
            if (gc != null)
            {
                ccsHead.m_abyOption = Convert.FromBase64String(gc.skey);
                ccsHead.m_byOptLength = (byte)(ccsHead.m_abyOption.Length);
            }
        }

        /**用于发送book路由的协议 */  
        public void SendBookRoot(ushort shMsgID, tsf4g_csharp_interface msgPara, OnRecvDelegate d)
        {
            this.Send(shMsgID, TCPConnect.SvrMsgType.eumSvrMsgTypeNotify, msgPara,d);
        }


        //该接口发送m_byBodyFlag为0x11
        public void SendEx(ushort shMsgID, tsf4g_csharp_interface msgPara, OnRecvDelegate d)
        {
            // A login message is remembered in reqLogin before sending, so ResendNotSentData can
            // repeat it after any later reconnect.
            if (LoginXGameMsgID == shMsgID)
            {
                RequestInfo r = new RequestInfo();
                r.msgPara = msgPara;
                r.msgType = TCPConnect.SvrMsgType.eumSvrMsgTypeRequest;
                r.shMsgID = shMsgID;
                reqLogin = r;
            }


            this.Send(shMsgID, TCPConnect.SvrMsgType.eumSvrMsgTypeRequest, msgPara, d);
        }




        //0：请求，1：回复
        public void Send(ushort shMsgID, SvrMsgType msgType, tsf4g_csharp_interface msgPara, OnRecvDelegate d)
        {
            // bHandled stays false only when the session is connected but packing fails; that path
            // reports Protocal_Fail to the callback on the next frame.
            bool bHandled = false;
            if (bConnected)
            {
                _iSeq++;
                MsgHead msgHead = new MsgHead();
                msgHead.m_shMsgID = shMsgID;
                msgHead.m_shMsgType = (short)msgType;
                msgHead.m_iMsgSeq = _iSeq;
                msgHead.m_bSrcFE = 0;
                msgHead.m_bDstFE = 1;
                msgHead.m_shSrcID = -1;
                msgHead.m_shDstID = -1;

                CCSHead head = new CCSHead();
                FillCCSHead(head);

                // Write buffer over the shared msgBuffer from offset 0. CCSHead is packed first,
                // and its size, 16 bytes plus the option length, is where the message block
                // starts.
                TdrWriteBuf destBuf = new TdrWriteBuf(ref msgBuffer, msgBuffer.Length);
                TdrError.ErrorType error = head.pack(ref destBuf);
                int outreadsize = 0;
                bool bPacked = false;
                if (error != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    Log.Debug("[SendEx] pack CCSHead failed!");
                }
                //无论是否加密都要发送msgHead
                else if ((head.m_byBodyFlag & 1) == 0) // 不加密
                {
                    // The plain layout after CCSHead is MsgHead (14 bytes), a 2-byte length equal
                    // to the body size plus 2, then the body. Example with 8 option bytes and a
                    // 20-byte body: the length field holds 22, the body starts at offset 40 and
                    // the total is 60.
                    error = msgHead.pack(ref destBuf);
                    if (error != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Log.Debug("[SendEx] pack msgHead failed!");
                    }
                    else
                    {
                        byte[] msg = new byte[msgBufferLen];
                        error = (msgPara as IPackable).pack(ref msg, msg.Length, ref outreadsize);

                        // offset 2 字节  copy msg中到 msgBuffer中
                        //在原buf中预留2个字节的位置

                        destBuf.writeInt16((short)(outreadsize + 2));


                        // The body is copied past the length field without advancing destBuf,
                        // which is why destBuf's used size is added to outreadsize afterwards.
                        Array.Copy(msg, 0, msgBuffer, destBuf.getUsedSize(), outreadsize);


                        if (error != TdrError.ErrorType.TDR_NO_ERROR)
                        {
                            Log.Debug("[InnerSend] pack msgPara failed!");
                        }
                        else
                        {
                            outreadsize = destBuf.getUsedSize() + outreadsize;
                            // Backpatches the first two bytes of msgBuffer with the total message
                            // size.
                            head.packLength(ref msgBuffer, msgBufferLen, (ushort)outreadsize);
                            bPacked = true;
                        }
                    }
                }
                else//加密
                {


                    // Encrypted layout: MsgHead, the 2-byte length and the body are built in
                    // msgTemp and encrypted natively. The ciphertext is then copied into msgBuffer
                    // right after CCSHead, which stays unencrypted.
                    byte[] msgTemp = new byte[msgBufferLen];

                    //处理加密

                    TdrWriteBuf desttdrBuf = new TdrWriteBuf(ref msgTemp, msgTemp.Length);
                    error = msgHead.pack(ref desttdrBuf);
                    if (error != TdrError.ErrorType.TDR_NO_ERROR)
                    {
                        Log.Debug("[SendEx] pack msgHead failed!");
                    }
                    else
                    {
                        int readSize = 0;


                        byte[] msg = new byte[msgBufferLen];
                        error = (msgPara as IPackable).pack(ref msg, msg.Length, ref readSize);


                        if (msgType == SvrMsgType.eumSvrMsgTypeRequest)
                        {
                            desttdrBuf.writeInt16((Int16)(readSize + 2));
                        }
                        else
                        {
                            desttdrBuf.writeInt16((Int16)(readSize + 2));
                        }

                        Array.Copy(msg, 0, msgTemp, desttdrBuf.getUsedSize(), readSize);

                        if (error != TdrError.ErrorType.TDR_NO_ERROR)
                        {
                            Log.Debug("[InnerSend] pack msgPara failed!");
                        }
                        else
                        {
                            readSize = desttdrBuf.getUsedSize() + readSize;

                            // The native encryptor works on unmanaged memory, so the input, the
                            // key and a msgBufferLen-byte output area are allocated, and each is
                            // freed after the call.
                            IntPtr pIn = Marshal.AllocHGlobal(readSize);
                            Marshal.Copy(msgTemp, 0, pIn, readSize);

                            byte[] encryptionKeyBlob = System.Convert.FromBase64String(GameStateCenter.Instance.enckey);

                            // The Base64-decoded enckey is copied into the front of a zeroed
                            // 16-byte array, so a shorter key is padded with zero bytes.
                            byte[] key = new byte[16];

                            for (int i = 0; i < 16; i++)
                            {
                                key[i] = 0;
                            }

                            Array.Copy(encryptionKeyBlob, 0, key, 0, encryptionKeyBlob.Length);

                            IntPtr pKey = Marshal.AllocHGlobal(key.Length);
                            Marshal.Copy(key, 0, pKey, key.Length);


                            IntPtr pOut = Marshal.AllocHGlobal(msgBufferLen);

                            int iOutSize = 0;
                            //加密的数据放在CCSHead之后


                            TcpWrapper.enCryptData4GS(pIn, readSize, pKey, pOut, ref iOutSize);

                            Marshal.Copy(pOut, msgBuffer, destBuf.getUsedSize(), iOutSize);

                            Marshal.FreeHGlobal(pIn);
                            Marshal.FreeHGlobal(pKey);
                            Marshal.FreeHGlobal(pOut);

                            // Example: with 8 option bytes and 48 bytes of ciphertext, the total
                            // that packLength writes back is 24 + 48 = 72.
                            outreadsize = destBuf.getUsedSize() + iOutSize;

                            //pack ccshead
                            head.packLength(ref msgBuffer, msgBufferLen, (ushort)outreadsize);
                            bPacked = true;
                        }
                    }

                }
            

                if (bPacked)
                {
                    Log.Debug("[ConnectMgr]sendEx shMsgID:" + shMsgID);
                    // A failed native send is treated as a lost session: the message is queued for
                    // resending, the connection is closed, and OnSvrDisconnect clears bConnected
                    // and notifies listeners.
                    if (!InnerSend(msgBuffer, outreadsize))
                    {

                        //重要协议发送失败转存 等待连接恢复后自动重发
                        CacheNotSentData(shMsgID, msgType, msgPara);


                        //发送失败 认为会话断了 强制断开
                        this.DisconnectSvr();
                        this.OnSvrDisconnect();
                        
                    }
                    // The callback is cached even after a failed send, so it still gets a reply
                    // after a resend, or Protocal_TimeOut after 5 seconds.
                    if (null != d)
                    {
                        CacheIt(shMsgID, d);
                    }

                    bHandled = true;  // tmp solution , 逻辑要保证回包回来一定会处理，不要特殊处理，有些场景不方便处理
                }
            }
            else
            {
                //会话未打开但还尝试发送的就判断为 未发送成功 也要转存

                CacheNotSentData(shMsgID, msgType, msgPara);           
               
                // While disconnected, the message is only queued and the callback's 5-second timer
                // starts now. A reconnect that takes longer expires the callback and drops the
                // queued message as well.
                if (null != d)
                {
                    CacheIt(shMsgID, d);
                }

                bHandled = true;  // tmp solution , 逻辑要保证回包回来一定会处理，不要特殊处理，有些场景不方便处理

            }

            if (!bHandled)
            {
                Utils.RunNextFrame(this, () => { if (null != d) d(ProtocalResult.Protocal_Fail, shMsgID, null); });
            }



        }

        /// <summary>
        /// Reports whether a callback is waiting for this message ID.
        /// </summary>
        private bool HasCache(ushort iMsgID)
        {
            return _dicCacheSentData.ContainsKey(iMsgID);
        }


        private void CacheIt(ushort iMsgID, OnRecvDelegate d)
        {

            RequestData rd = new RequestData();
            rd._startTime = Time.time;
            rd._callback = d;
            if (_dicCacheSentData.ContainsKey(iMsgID))
            {
                Log.Debug("[ConnectMgr] try to recache a request)");
            }
            _dicCacheSentData[iMsgID] = rd;

        }

        /// <summary>
        /// Copies len bytes into unmanaged memory for the native send, frees that memory
        /// afterwards, and returns the result of TcpWrapper.sendData4GS.
        /// </summary>
        bool InnerSend(byte[] buffer, int len)
        {
            bool bRet = false;
            IntPtr p = Marshal.AllocHGlobal(len);
            Marshal.Copy(buffer, 0, p, len);
            bRet = TcpWrapper.sendData4GS(p, len);
            Marshal.FreeHGlobal(p);
            return bRet;
        }



        private void OnSvrConnected()
        {
            OnConnectSucceed();

        }

        /// <summary>
        /// Reads CCSHead, including its option bytes, and then MsgHead from the front of the
        /// packet; the rest, starting with the 2-byte length field, is passed on as the payload.
        /// Replies are matched by message ID only, not by sequence, so any packet whose ID has a
        /// pending callback counts as its response. All other packets go to OnBroadCastCallback.
        /// </summary>
        private void OnSvrDataRecevied(byte[] data, int delay)
        {
            Log.Debug("[ConnectMgr]OnSvrDataRecevied:" + data.Length);
            TdrReadBuf srcBuf = new TdrReadBuf(ref data, data.Length);

            CCSHead ccsHead = new CCSHead();
                
            TdrError.ErrorType teRet = ccsHead.unpack(ref srcBuf);
            if (teRet == TdrError.ErrorType.TDR_NO_ERROR)
            {
                MsgHead msgHead = new MsgHead();
                teRet = msgHead.unpack(ref srcBuf);
                if (teRet == TdrError.ErrorType.TDR_NO_ERROR)
                {
                    int iReadPack = srcBuf.getUsedSize();
                    if (_dicCacheSentData.ContainsKey(msgHead.m_shMsgID))
                    {
                        Log.Debug("[ConnectMgr]As A Response");
                        RequestData rd = _dicCacheSentData[msgHead.m_shMsgID];
                        // The entry is removed before the callback runs, so the callback can send
                        // the same message ID again and cache a new entry.
                        _dicCacheSentData.Remove(msgHead.m_shMsgID);
                       
                        if (rd._callback != null)
                        {
                            byte[] arrMsg = new byte[data.Length - iReadPack];
                            Array.Copy(data, iReadPack, arrMsg, 0, data.Length - iReadPack);     
                            rd._callback(ProtocalResult.Protocal_Succeed, msgHead.m_shMsgID, arrMsg);
                        }                        
                    }
                    else
                    {
                        Log.Debug("[ConnectMgr]As A Notify" + msgHead.m_shMsgID);
                        if (OnBroadCastCallback != null)
                        {
                            byte[] arrMsg = new byte[data.Length - iReadPack];
                            Array.Copy(data, iReadPack, arrMsg, 0, data.Length - iReadPack);                            
                            OnBroadCastCallback(msgHead.m_shMsgID, arrMsg);
                        }
                    }
                }
                else
                {
                    Log.Debug("[ConnectMgr] recv a package but fail to unpack it's MsgHead");
                }
            }
            else
            {
                Log.Debug("[ConnectMgr] recv a package but fail to unpack it's CCSHead");
            }
        }

        /// <summary>
        /// Clearing bConnected makes later Send calls queue their messages instead of packing them.
        /// </summary>
        private void OnSvrDisconnect()
        {
            bConnected = false;

            if (onConnectLost != null)
            {
                onConnectLost();

            }
        }
    }
}
