/*
 * Represents a server's greeting reply (a result code plus a length-prefixed byte string of at
 * most 256 bytes) and moves it between objects, TDR byte buffers and debug text. Each array-based
 * pack, unpack and load method checks the buffer, wraps it in a TDR writer or reader, calls the
 * buffer-based overload and reports how many bytes were used. pack and unpack use a variable
 * layout: a 4-byte code, a 2-byte length, then exactly that many bytes. load reads a fixed layout
 * that always takes 256 string bytes. MetaLib ties the library version to CURRVERSION.
 */
using System;
using tsf4g_tdr_csharp;

namespace FrontierSvr // metalib FrontierSvr tagVersion 1
{
    public class CRspHelloXGame : tsf4g_tdr_csharp.tsf4g_csharp_interface, tsf4g_tdr_csharp.IPackable, tsf4g_tdr_csharp.IUnpackable {
        /// <summary>
        /// Version bounds: cutVer is clamped to CURRVERSION and rejected below BASEVERSION, and
        /// since both are 1, every accepted cutVer ends up as 1.
        /// </summary>
        public static readonly uint BASEVERSION = 1;
        public static readonly uint CURRVERSION = 1;

        public Int32 iResultID;
        /// <summary>
        /// Number of meaningful bytes in szResultStr; pack, unpack and visualize all reject values
        /// below 0 or above 256.
        /// </summary>
        public Int16 nResultStrLen;
        /// <summary>
        /// After unpack this holds exactly nResultStrLen bytes; after load it holds at least 256.
        /// </summary>
        public SByte[] szResultStr;
        public CRspHelloXGame() {
        }
        public TdrError.ErrorType construct() {
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            return iRet;
        }

        /// <summary>
        /// Fails without writing when the buffer is null or empty, or when size exceeds its length;
        /// buffer and usedSize are updated only on success, so usedSize keeps its old value on
        /// failure.
        /// </summary>
        public TdrError.ErrorType pack(ref byte[] buffer, int size, ref int usedSize, uint cutVer) {
            if (null == buffer || 0 == buffer.GetLength(0) || size > buffer.GetLength(0)) {
                return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }
            TdrWriteBuf destBuf = new TdrWriteBuf(ref buffer, size);
            TdrError.ErrorType iRet = this.pack(ref destBuf, cutVer);
            if (TdrError.ErrorType.TDR_NO_ERROR == iRet) {
                buffer = destBuf.getBeginPtr();
                usedSize = destBuf.getUsedSize();
            }
            return iRet;
        }

        public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer) {
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            // A cutVer of 0, or one above the current version, means the current version is used.
            if (0 == cutVer || CURRVERSION < cutVer) {
                cutVer = CURRVERSION;
            }
            if (BASEVERSION > cutVer) {
                return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
            }
            iRet = destBuf.writeInt32(this.iResultID);
            if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                return iRet;
            }
            iRet = destBuf.writeInt16(this.nResultStrLen);
            if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                return iRet;
            }
            // The length is checked only after it has been written, so on these errors the writer
            // already holds 6 bytes.
            if (0 > nResultStrLen) {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (256 < nResultStrLen) {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            // The array may be longer than the length and only the first nResultStrLen bytes go
            // out, e.g. a 256-byte array with length 5 gives a message of 4 + 2 + 5 = 11 bytes.
            if (null != szResultStr && szResultStr.Length < nResultStrLen) {
                return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
            }

            if (0 < nResultStrLen) {
                int count = this.nResultStrLen;
                // writeBytes takes bytes, so the sbytes are copied across; BlockCopy copies raw
                // bits, so negative values keep their bit pattern.
                byte[] data = new byte[count];
                Buffer.BlockCopy(szResultStr, 0, data, 0, count);
                iRet = destBuf.writeBytes(ref data, count);
                if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                    return iRet;
                }
            }
            return iRet;
        }

        public TdrError.ErrorType unpack(ref byte[] buffer, int size, ref int usedSize, uint cutVer) {
            if (null == buffer || 0 == buffer.GetLength(0) || size > buffer.GetLength(0)) {
                return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }
            TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
            TdrError.ErrorType iRet = this.unpack(ref srcBuf, cutVer);
            // usedSize is set even when unpacking fails, showing how far the reader got.
            usedSize = srcBuf.getUsedSize();
            return iRet;
        }

        public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf, uint cutVer) {
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            if (0 == cutVer || CURRVERSION < cutVer) {
                cutVer = CURRVERSION;
            }
            if (BASEVERSION > cutVer) {
                return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
            }
            iRet = srcBuf.readInt32(ref this.iResultID);
            if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                return iRet;
            }
            iRet = srcBuf.readInt16(ref this.nResultStrLen);
            if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                return iRet;
            }
            // A bad length here comes from the input, and szResultStr keeps its earlier contents
            // because it is replaced only after these checks.
            if (0 > nResultStrLen) {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (256 < nResultStrLen) {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            // Allocated even for length 0, so after a successful unpack szResultStr is never null.
            this.szResultStr = new SByte[nResultStrLen];
            if (0 < nResultStrLen) {
                int count = this.nResultStrLen;
                byte[] data = new byte[count];
                iRet = srcBuf.readBytes(ref data, count);
                if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                    return iRet;
                }
                Buffer.BlockCopy(data, 0, szResultStr, 0, count);
            }
            return iRet;
        }

        public TdrError.ErrorType load(ref byte[] buffer, int size, ref int usedSize, uint cutVer) {
            if (null == buffer || 0 == buffer.GetLength(0) || size > buffer.GetLength(0)) {
                return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }
            TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
            TdrError.ErrorType iRet = this.load(ref srcBuf, cutVer);
            usedSize = srcBuf.getUsedSize();
            return iRet;
        }

       
        /// <summary>
        /// Reads a fixed 4 + 2 + 256 = 262 bytes with endian handling disabled on the reader.
        /// nResultStrLen is not range-checked here, and all 256 string bytes are stored whatever
        /// its value.
        /// </summary>
        public TdrError.ErrorType load(ref TdrReadBuf srcBuf, uint cutVer) {
            srcBuf.disableEndian();
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            if (0 == cutVer || CURRVERSION < cutVer) {
                cutVer = CURRVERSION;
            }
            if (BASEVERSION > cutVer) {
                return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
            }
            iRet = srcBuf.readInt32(ref this.iResultID);
            if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                return iRet;
            }
            iRet = srcBuf.readInt16(ref this.nResultStrLen);
            if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                return iRet;
            }
            // An existing array of 256 or more entries is reused, so entries beyond index 255 keep
            // their old values.
            if (null == this.szResultStr || this.szResultStr.Length < 256) {
                this.szResultStr = new SByte[256];
            }
            for (int i = 0; i < 256; ++i) {
                iRet = srcBuf.readInt8(ref this.szResultStr[i]);
                if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                    return iRet;
                }
            }
            return iRet;
        }
        
        public TdrError.ErrorType visualize(ref string buffer, int indent, char separator) {
            TdrVisualBuf destBuf = new TdrVisualBuf();
            TdrError.ErrorType iRet = this.visualize(ref destBuf, indent, separator);
            buffer = destBuf.getVisualBuf();
            return iRet;
        }

        /// <summary>
        /// Prints the code, the length and then the first nResultStrLen string bytes, each field
        /// preceded by its bracketed name.
        /// </summary>
        public TdrError.ErrorType visualize(ref TdrVisualBuf destBuf, int indent, char separator) {
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;

            iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iResultID]", "{0:d}", this.iResultID);
            if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                return iRet;
            }
            iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nResultStrLen]", "{0:d}", this.nResultStrLen);
            if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                return iRet;
            }
            // These range checks come after both numbers are printed, so on failure destBuf
            // already holds partial output.
            if (0 > nResultStrLen) {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (256 < nResultStrLen) {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            iRet = TdrBufUtil.printArray(ref destBuf, indent, separator, "[szResultStr]", this.nResultStrLen);
            if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                return iRet;
            }
            for (int i1 = 0; i1 < nResultStrLen; ++i1) {
                // The x2 format prints a negative sbyte in its own two's complement form, e.g. -1
                // appears as 0xff.
                iRet = destBuf.sprintf("0x{0:x2}", szResultStr[i1]);
                if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                    return iRet;
                }
            }
            // A trailing separator closes the array line.
            iRet = destBuf.sprintf("{0}", separator);
            if (TdrError.ErrorType.TDR_NO_ERROR != iRet) {
                return iRet;
            }
            return iRet;
        }
        
        /// <summary>
        /// Checks the buffer like the other array overloads, but the result always comes from the
        /// overload below.
        /// </summary>
        public TdrError.ErrorType getSizeInfo(byte[] buffer, int size, ref uint sizeInfo) {
            if (0 == buffer.GetLength(0) || size > buffer.GetLength(0)) {
                return TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }
            TdrReadBuf srcBuf = new TdrReadBuf(ref buffer, size);
            TdrError.ErrorType iRet = this.getSizeInfo(srcBuf, ref sizeInfo);
            return iRet;
        }


        /// <summary>
        /// No size information is defined for this message, so this always returns
        /// TDR_ERR_HAVE_NOT_SET_SIZEINFO and leaves sizeInfo unchanged.
        /// </summary>
        public TdrError.ErrorType getSizeInfo(TdrReadBuf srcBuf, ref uint sizeInfo) {
            return TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
        }
    }
}
namespace FrontierSvr // metalib FrontierSvr
{
    public class MetaLib {
        /// <summary>
        /// The library version reported is the message's current version.
        /// </summary>
        public static int getVersion() { return (int)FrontierSvr.CRspHelloXGame.CURRVERSION; }
        public static string getName() {return "FrontierSvr"; }
        public static string getMd5Sum() { return "c8e15ed9d13c104b3fabab419902a7e7"; }
        public static string getTdrVersion() { return "2.7.10, build at 20170110"; }
    }
}
