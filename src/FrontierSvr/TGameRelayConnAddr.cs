/*
 * Serializes a connection address made of a protocol type, a length-counted IP byte buffer of at
 * most 40 bytes and a counted list of at most 4 unsigned 16-bit ports, using the tsf4g TDR
 * buffers. pack and unpack use a compact layout in which each count precedes exactly that many
 * elements. load reads a fixed layout that always spans the full 40 IP bytes and 4 ports.
 * visualize turns the fields into text, and each byte[] overload only validates the buffer and
 * delegates to its TdrWriteBuf, TdrReadBuf or TdrVisualBuf counterpart.
 */
using System;
using tsf4g_tdr_csharp;


namespace FrontierSvr
{
        public class TGameRelayConnAddr : tsf4g_csharp_interface, IPackable, IUnpackable
    {
        /// <summary>
        /// With both version constants at 1, every cutVer passed to pack, unpack or load ends up as
        /// 1.
        /// </summary>
        public static readonly uint BASEVERSION = 1;
        public static readonly uint CURRVERSION = 1;
        /// <summary>
        /// Set to -1 by construct and stored as a 16-bit signed value.
        /// </summary>
        public short nProtocolType;
        /// <summary>
        /// Number of szIP bytes in use; it must lie in 0..40 for pack, unpack and visualize.
        /// </summary>
        public short nIPLen;
        public sbyte[] szIP;
        /// <summary>
        /// Port count held as a signed byte and valid from 0 to 4; a negative count has its own
        /// error code.
        /// </summary>
        public sbyte chPortNum;
        public ushort[] Port;

        public TGameRelayConnAddr()
        {
        }

        /// <summary>
        /// Resets the scalar fields only; szIP and Port are not touched, so on a new object they
        /// remain null until unpack, load or the caller assigns them.
        /// </summary>
        public TdrError.ErrorType construct()
        {
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            this.nProtocolType = -1;
            this.nIPLen = 0;
            this.chPortNum = 0;
            return iRet;
        }

        /// <summary>
        /// Packs into a TdrWriteBuf over buffer and, only when packing succeeds, writes back the
        /// buffer from getBeginPtr and the byte count into usedSize.
        /// </summary>
        public TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
        {
            if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
            {
                return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }
            TdrWriteBuf destBuf = new TdrWriteBuf(ref buffer, size);
            TdrError.ErrorType iRet = this.pack(ref destBuf, cutVer);
            if (iRet == TdrError.ErrorType.TDR_NO_ERROR)
            {
                buffer = destBuf.getBeginPtr();
                usedSize = destBuf.getUsedSize();
            }
            return iRet;
        }
        /// <summary>
        /// Writes nProtocolType, nIPLen, the IP bytes, chPortNum and the ports, in that order.
        /// Example: nIPLen 9 and chPortNum 2 give 2+2+9+1+2*2 = 18 bytes.
        /// </summary>
        public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer)
        {
            int i;
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            if (cutVer == 0 || CURRVERSION < cutVer)
            {
                cutVer = CURRVERSION;
            }
            if (BASEVERSION > cutVer)
            {
                return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
            }
            iRet = destBuf.writeInt16(this.nProtocolType);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = destBuf.writeInt16(this.nIPLen);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            // The length field is written before its range checks, so a failing check leaves those
            // two bytes in destBuf but returns before any IP data is written.
            if (0 > nIPLen)
            {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (40 < this.nIPLen)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            if (this.szIP != null && this.szIP.Length < this.nIPLen)
            {
                return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
            }
            // szIP is copied bit for bit into a byte[] for writeBytes; a length of 0 skips the
            // copy and writes no IP data.
            if (nIPLen > 0)
            {
                int tmpTdrdataLen = this.nIPLen;
                byte[] tmpTdrdata = new byte[tmpTdrdataLen];
                System.Buffer.BlockCopy(this.szIP, 0, tmpTdrdata, 0, tmpTdrdataLen);
                iRet = destBuf.writeBytes(ref tmpTdrdata, tmpTdrdataLen);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            iRet = destBuf.writeInt8(this.chPortNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (0 > chPortNum)
            {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (4 < this.chPortNum)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            // Fewer Port entries than chPortNum is refused; entries beyond the count are not
            // written.
            if (this.Port != null && this.Port.Length < this.chPortNum)
            {
                return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
            }
            for (i = 0; i < this.chPortNum; i++)
            {
                iRet = destBuf.writeUInt16(this.Port[i]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            return iRet;
        }

        /// <summary>
        /// usedSize is updated whether or not unpack succeeds, so after an error it shows how far
        /// reading got.
        /// </summary>
        public TdrError.ErrorType unpack(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
        {
            if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
            {
                return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }
            TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
            TdrError.ErrorType iRet = this.unpack(ref srcBuf, cutVer);
            usedSize = srcBuf.getUsedSize();
            return iRet;
        }
        /// <summary>
        /// Reads the compact layout of pack. After each count passes its checks, it allocates an
        /// array of exactly that length, so on success szIP.Length equals nIPLen and Port.Length
        /// equals chPortNum. A failure leaves fields read earlier updated and later ones unchanged.
        /// </summary>
        public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf, uint cutVer)
        {
            int i;
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            if (cutVer == 0 || CURRVERSION < cutVer)
            {
                cutVer = CURRVERSION;
            }
            if (BASEVERSION > cutVer)
            {
                return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
            }
            iRet = srcBuf.readInt16(ref this.nProtocolType);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = srcBuf.readInt16(ref this.nIPLen);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (0 > nIPLen)
            {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (40 < this.nIPLen)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            // Allocated even for length 0, which gives an empty array rather than null.
            this.szIP = new sbyte[(int)nIPLen];
            if (nIPLen > 0)
            {
                int tmpTdrdataLen = this.nIPLen;
                byte[] tmpTdrdata = new byte[tmpTdrdataLen];
                iRet = srcBuf.readBytes(ref tmpTdrdata, tmpTdrdataLen);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
                // BlockCopy keeps each byte's bits, so a read 0xFF becomes -1 in szIP.
                System.Buffer.BlockCopy(tmpTdrdata, 0, this.szIP, 0, tmpTdrdataLen);
            }
            iRet = srcBuf.readInt8(ref this.chPortNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (0 > chPortNum)
            {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (4 < this.chPortNum)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            this.Port = new ushort[(int)chPortNum];
            for (i = 0; i < this.chPortNum; i++)
            {
                iRet = srcBuf.readUInt16(ref this.Port[i]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            return iRet;
        }

        /// <summary>
        /// Same buffer validation and usedSize reporting as unpack, but it parses the fixed layout
        /// of load.
        /// </summary>
        public TdrError.ErrorType load(ref byte[] buffer, int size, ref int usedSize, uint cutVer)
        {
            if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
            {
                return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }
            TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
            TdrError.ErrorType iRet = this.load(ref srcBuf, cutVer);
            usedSize = srcBuf.getUsedSize();
            return iRet;
        }
        /// <summary>
        /// Reads a fixed image of 2+2+40+1+4*2 = 53 bytes. szIP and Port are always read to full
        /// capacity whatever nIPLen and chPortNum hold, and the counts are stored without range
        /// checks. Arrays that are already long enough are reused, and only their first 40 or 4
        /// entries are overwritten.
        /// </summary>
        public TdrError.ErrorType load(ref TdrReadBuf srcBuf, uint cutVer)
        {
            // Called before any read, so all of load's reads run under the setting disableEndian
            // gives srcBuf.
            srcBuf.disableEndian();
            int i;
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            if (cutVer == 0 || CURRVERSION < cutVer)
            {
                cutVer = CURRVERSION;
            }
            if (BASEVERSION > cutVer)
            {
                return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
            }
            iRet = srcBuf.readInt16(ref this.nProtocolType);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = srcBuf.readInt16(ref this.nIPLen);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (this.szIP == null || this.szIP.Length < 40)
            {
                this.szIP = new sbyte[40];
            }
            for (i = 0; i < 40; i++)
            {
                iRet = srcBuf.readInt8(ref this.szIP[i]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            iRet = srcBuf.readInt8(ref this.chPortNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (this.Port == null || this.Port.Length < 4)
            {
                this.Port = new ushort[4];
            }
            for (i = 0; i < 4; i++)
            {
                iRet = srcBuf.readUInt16(ref this.Port[i]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            return iRet;
        }

        /// <summary>
        /// Returns the rendered text even if visualize fails, in which case it holds the output up
        /// to the failing field.
        /// </summary>
        public TdrError.ErrorType visualize(ref string buffer, int indent, char separator)
        {
            TdrVisualBuf destBuf = new TdrVisualBuf();
            TdrError.ErrorType iRet = this.visualize(ref destBuf, indent, separator);
            buffer = destBuf.getVisualBuf();
            return iRet;
        }
        /// <summary>
        /// Prints the scalars, then each array as a header, its counted entries and a separator.
        /// nIPLen and chPortNum are range-checked before their arrays are walked, so the loops stop
        /// at 40 or 4 entries at most.
        /// </summary>
        public TdrError.ErrorType visualize(ref TdrVisualBuf destBuf, int indent, char separator)
        {
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nProtocolType]", "{0:d}", this.nProtocolType);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nIPLen]", "{0:d}", this.nIPLen);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (0 > nIPLen)
            {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (40 < nIPLen)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            iRet = TdrBufUtil.printArray(ref destBuf, indent, separator, "[szIP]", this.nIPLen);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            for (int tmpTdrCount = 0; tmpTdrCount < this.nIPLen; tmpTdrCount++)
            {
                // IP bytes are shown as two-digit hex, with a negative sbyte shown as its two's
                // complement, so -1 prints as 0xff.
                iRet = destBuf.sprintf("0x{0:x2}", this.szIP[tmpTdrCount]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            iRet = destBuf.sprintf("{0}", separator);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[chPortNum]", "0x{0:x2}", this.chPortNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (0 > chPortNum)
            {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (4 < chPortNum)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            iRet = TdrBufUtil.printArray(ref destBuf, indent, separator, "[Port]", this.chPortNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            for (int tmpTdrCount = 0; tmpTdrCount < this.chPortNum; tmpTdrCount++)
            {
                iRet = destBuf.sprintf("{0:d}", this.Port[tmpTdrCount]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            iRet = destBuf.sprintf("{0}", separator);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            return iRet;
        }

        /// <summary>
        /// Wraps the buffer and defers to the overload below, which returns
        /// TDR_ERR_HAVE_NOT_SET_SIZEINFO for any input and never sets sizeInfo.
        /// </summary>
        public TdrError.ErrorType getSizeInfo(byte[] buffer, int size, ref uint sizeInfo)
        {
            if (buffer.GetLength(0) == 0 || size > buffer.GetLength(0))
            {
                return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }
            TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
            TdrError.ErrorType iRet = this.getSizeInfo(srcBuf, ref sizeInfo);
            return iRet;
        }
        public TdrError.ErrorType getSizeInfo(TdrReadBuf srcBuf, ref uint sizeInfo)
        {
            return TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
        }
    }
}
