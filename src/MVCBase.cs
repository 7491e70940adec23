/*
 * BaseModel is an empty MonoBehaviour base. BaseProtocalModel lets a subclass register typed
 * handlers for request/response protocols and server broadcasts by message id. Each handler is
 * wrapped in a byte-buffer callback that reads a leading 16-bit length and unpacks the message
 * type with TdrReadBuf before calling it. InnerSend sends through ConnectMgr and routes the reply
 * to the registered wrapper; OnProtocalRecv and OnBroadcast dispatch incoming buffers by id. The
 * constructor subscribes OnBroadcast to ConnectMgr's broadcast event.
 */
using Lockstep;
using System.Collections.Generic;
using TCPConnect;
using tsf4g_tdr_csharp;
using UnityEngine;

public class BaseModel : MonoBehaviour
{
}

public class BaseProtocalModel
{
    protected class ProtocalImplData
    {
        public System.Type ReqType = null;
        public System.Type RspType = null;
        public OnProtocalResult onProtocalResult = null;
    }
    protected class BroadcastImplData
    {
        public System.Type BcType = null;
        public OnBroadcastNotify onBroadcast = null;
    }

    /// <summary>
    /// One entry per message id; registering an id again is ignored, so the first handler stays.
    /// </summary>
    protected Dictionary<int, ProtocalImplData> dicAllProtocal = new Dictionary<int, ProtocalImplData>();
    protected Dictionary<int, BroadcastImplData> dicAllBroadcast = new Dictionary<int, BroadcastImplData>();

    protected delegate void OnInnerProtocalResult<T>(ProtocalResult result, string strError, T msgParam) where T : tsf4g_csharp_interface;
    protected delegate void OnInnerBroadcastNotify<T>(T msgParam) where T : tsf4g_csharp_interface;

    protected delegate void OnProtocalResult(ProtocalResult res, byte[] buffer);
    protected delegate void OnBroadcastNotify(byte[] buffer);

    public BaseProtocalModel()
    {
        ConnectMgr mgr = ConnectMgr.Instance;
        if( null != mgr )
        {
            // Subscribed only when ConnectMgr exists at construction time.
            mgr.OnBroadCastCallback += OnBroadcast;
        }
    }

    protected bool InnerSend(ushort shMsgID, tsf4g_csharp_interface msgPara)
    {
        if( msgPara == null )
        {
            return false;
        }
        // An unregistered id is not sent but still returns true; false is returned only for a null
        // message.
        if (dicAllProtocal.ContainsKey(shMsgID))
        {
            TCPConnect.ConnectMgr.Instance.SendEx(shMsgID, msgPara, (ProtocalResult res, ushort msgID, byte[] buffer) =>
            {
                // The handler is looked up by id when the reply arrives, not when the message is
                // sent.
                dicAllProtocal[shMsgID].onProtocalResult(res, buffer);
            });
        }
        return true;
    }

    protected void RegistProtocal<TReq, TRsq>(ushort shMsgID, OnInnerProtocalResult<TRsq> onCallback)
        where TReq : tsf4g_csharp_interface
        where TRsq : tsf4g_csharp_interface, new()
    {
        if (dicAllProtocal.ContainsKey(shMsgID))
        {
            return;
        }

        ProtocalImplData impldata = new ProtocalImplData();
        impldata.ReqType = typeof(TReq);
        impldata.RspType = typeof(TRsq);
        impldata.onProtocalResult = CreateProtocalCallback<TRsq>(onCallback);

        dicAllProtocal.Add(shMsgID, impldata);
    }


    private OnProtocalResult CreateProtocalCallback<TRsq>(OnInnerProtocalResult<TRsq> onCallback) where TRsq : tsf4g_csharp_interface, new()
    {
        return new OnProtocalResult((ProtocalResult res, byte[] buffer) =>
        {
            if (null != onCallback)
            {
                // A failed result reaches the handler with an empty error string and a default
                // message.
                if (ProtocalResult.Protocal_Succeed != res)
                {
                    onCallback(res, string.Empty, default(TRsq));
                }
                else
                {
                    // The buffer holds a 16-bit total length followed by the packed message; the
                    // length is read only to move past it and is not compared with the buffer
                    // size.
                    TdrReadBuf buf = new TdrReadBuf(ref buffer, buffer.Length);
                    short nTotalLen = 0;
                    TdrError.ErrorType nRet = buf.readInt16(ref nTotalLen);
                    if (TdrError.ErrorType.TDR_NO_ERROR != nRet)
                    {
                        // Decode failures are reported as Protocal_Fail, with text naming the type
                        // and the TDR error code.
                        onCallback(ProtocalResult.Protocal_Fail, "decode " + typeof(TRsq).Name + " failed:" + nRet.ToString(), default(TRsq));
                    }
                    else
                    {
                        TRsq rsp = new TRsq();
                        nRet = rsp.unpack(ref buf);
                        if (TdrError.ErrorType.TDR_NO_ERROR != nRet)
                        {
                            onCallback(ProtocalResult.Protocal_Fail, "unpack " + typeof(TRsq).Name + " failed:" + nRet.ToString(), default(TRsq));
                        }
                        else
                        {
                            onCallback(ProtocalResult.Protocal_Succeed, string.Empty, rsp);
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Dispatches a reply by id; unknown ids and registered ids with no handler are ignored.
    /// </summary>
    public void OnProtocalRecv(ProtocalResult res, ushort shMsgID, byte[] buffer)
    {
        if(dicAllProtocal.ContainsKey(shMsgID))
        {
            ProtocalImplData impldata = dicAllProtocal[shMsgID];
            if( impldata.onProtocalResult != null )
            {
                impldata.onProtocalResult(res, buffer);
            }
        }
    }

    protected void RegistBroadcast<TBc>(ushort shMsgID, OnInnerBroadcastNotify<TBc> onCallback)
        where TBc : tsf4g_csharp_interface, new()
    {
        if (dicAllBroadcast.ContainsKey(shMsgID))
        {
            return;
        }

        BroadcastImplData impldata = new BroadcastImplData();
        impldata.BcType = typeof(TBc);
        impldata.onBroadcast = CreateBroadcastCallback<TBc>(onCallback);

        dicAllBroadcast.Add(shMsgID, impldata);
    }

    private OnBroadcastNotify CreateBroadcastCallback<TBc>(OnInnerBroadcastNotify<TBc> onCallback) where TBc : tsf4g_csharp_interface, new()
    {
        return new OnBroadcastNotify((byte[] buffer) =>
        {
            // Decode failures for broadcasts are only logged, and the handler is not called.
            if(null != onCallback)
            {
                TdrReadBuf buf = new TdrReadBuf(ref buffer, buffer.Length);
                short nTotalLen = 0;
                TdrError.ErrorType nRet = buf.readInt16(ref nTotalLen);
                if (TdrError.ErrorType.TDR_NO_ERROR != nRet)
                {
                    Log.Debug("[OnBroadcast] failed to get len of a broadcast:" + typeof(TBc).Name);
                }
                else
                {
                    TBc bc = new TBc();
                    nRet = bc.unpack(ref buf);

                    if (TdrError.ErrorType.TDR_NO_ERROR != nRet)
                    {
                        Log.Debug("[OnBroadcast] failed to unpack a broadcast:" + typeof(TBc).Name);
                    }
                    else
                    {
                        onCallback(bc);
                    }
                }
            }
        });
    }

    public void OnBroadcast(ushort shMsgID, byte[]buffer)
    {
        // Unregistered ids are ignored silently; registered ones are logged before dispatch.
        if (dicAllBroadcast.ContainsKey(shMsgID))
        {
            Log.Debug("[Protocal]revc:" + shMsgID + " as a broadcast");
            BroadcastImplData impldata = dicAllBroadcast[shMsgID];
            if (impldata.onBroadcast != null)
            {
                impldata.onBroadcast(buffer);
            }
        }
    }
}
