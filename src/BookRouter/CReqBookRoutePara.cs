/*
 * The route booking the client sends right after it connects (message 7601, a notify): its uin, then a
 * route of type wRouteType whose wRouteInfoLen (4) bytes name the server type and the server id that the
 * gateway should route its messages to.
 */
using tsf4g_tdr_csharp;

namespace BookRouter
{
    public class CReqBookRoutePara : tsf4g_csharp_interface
    {
        public uint dwUin;
        public ushort wRouteType;
        public ushort wRouteInfoLen;
        public ushort wSvrType;
        public ushort wSvrID;

        public TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
        {
            if (buffer == null || buffer.Length == 0 || size > buffer.Length)
            {
                return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }
            TdrWriteBuf destBuf = new TdrWriteBuf(ref buffer, size);
            TdrError.ErrorType ret = destBuf.writeUInt32(dwUin);
            if (ret == 0) ret = destBuf.writeUInt16(wRouteType);
            if (ret == 0) ret = destBuf.writeUInt16(wRouteInfoLen);
            if (ret == 0) ret = destBuf.writeUInt16(wSvrType);
            if (ret == 0) ret = destBuf.writeUInt16(wSvrID);
            if (ret == 0) usedSize = destBuf.getUsedSize();
            return ret;
        }

        public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf, uint cutVer)
        {
            TdrError.ErrorType ret = srcBuf.readUInt32(ref dwUin);
            if (ret == 0) ret = srcBuf.readUInt16(ref wRouteType);
            if (ret == 0) ret = srcBuf.readUInt16(ref wRouteInfoLen);
            if (ret == 0) ret = srcBuf.readUInt16(ref wSvrType);
            if (ret == 0) ret = srcBuf.readUInt16(ref wSvrID);
            return ret;
        }
    }
}
