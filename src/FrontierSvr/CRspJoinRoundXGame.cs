/*
 * Serializes and deserializes a record made of a 32-bit integer, a 16-bit length and a signed-byte
 * array of at most 256 entries, using the tsf4g_tdr_csharp buffer types. Each operation has a
 * byte-array entry point that checks the array and wraps it in a TdrWriteBuf, TdrReadBuf or
 * TdrVisualBuf. It then calls the overload that does the field work. pack and unpack write or read
 * the integer, the length and then exactly that many array bytes, while load reads a fixed
 * 256-byte array instead. Every step returns a TdrError code, and processing stops at the first
 * code that is not TDR_NO_ERROR.
 */
using System;

namespace FrontierSvr
{
    public class CRspJoinRoundXGame : tsf4g_tdr_csharp.tsf4g_csharp_interface, tsf4g_tdr_csharp.IPackable, tsf4g_tdr_csharp.IUnpackable
    {
        public CRspJoinRoundXGame ()
        {
        }

        /// <summary>
        /// BASEVERSION and CURRVERSION are both 1, so every cutVer is normalized to 1 and the
        /// TDR_ERR_CUTVER_TOO_SMALL branches cannot be reached while these values stay as they are.
        /// </summary>
        public static readonly uint BASEVERSION = 1;
        public static readonly uint CURRVERSION = 1;

        /// <summary>
        /// Performs no initialization and reports success, so the fields keep their defaults: 0, 0
        /// and a null array.
        /// </summary>
        public tsf4g_tdr_csharp.TdrError.ErrorType construct() {
            tsf4g_tdr_csharp.TdrError.ErrorType ret = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;
            return ret;
        }

        /// <summary>
        /// Rejects a null or empty array and a size larger than the array. On success it takes the
        /// buffer back from the write buffer and reports how many bytes were written. On failure,
        /// buffer and usedSize are left as they were.
        /// </summary>
        public tsf4g_tdr_csharp.TdrError.ErrorType pack(ref Byte[] buffer, int size, ref int usedSize, uint cutVer) {
            if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }

            tsf4g_tdr_csharp.TdrWriteBuf hostBuf = new tsf4g_tdr_csharp.TdrWriteBuf (ref buffer, size);

            tsf4g_tdr_csharp.TdrError.ErrorType ret =  pack (ref hostBuf, cutVer);
            if (tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR == ret) {
                buffer = hostBuf.getBeginPtr ();
                usedSize = hostBuf.getUsedSize ();
            }

            return ret;
        }
        /// <summary>
        /// The wire layout is the 4-byte integer, the 2-byte length and then nResultStrLen raw
        /// bytes, so a length of 10 produces 16 bytes.
        /// </summary>
        public tsf4g_tdr_csharp.TdrError.ErrorType  pack(ref tsf4g_tdr_csharp.TdrWriteBuf destBuf, uint cutVer) {
            tsf4g_tdr_csharp.TdrError.ErrorType ret = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

            // A cutVer of 0 or one above CURRVERSION means the current version, so both 0 and 7
            // become 1.
            if (0 == cutVer || CURRVERSION < cutVer) {
                cutVer = CURRVERSION;
            }
            if (BASEVERSION > cutVer) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
            }

            ret = destBuf.writeInt32 (this.iResultID);
            if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                return ret;
            }
            ret = destBuf.writeInt16 (this.nResultStrLen);
            if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                return ret;
            }
            // Lengths must lie in 0..256: -1 gives TDR_ERR_MINUS_REFER_VALUE and 300 gives
            // TDR_ERR_REFER_SURPASS_COUNT.
            if ((int)0 > this.nResultStrLen) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if ((int)256 < this.nResultStrLen) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            // The array may be longer than nResultStrLen, and only its first nResultStrLen entries
            // are sent, so an array of 20 entries with a length of 5 writes 5 bytes.
            if (this.szResultStr != null && this.szResultStr.Length < nResultStrLen) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
            }
            // A length of zero writes no array bytes. BlockCopy into a Byte[] keeps each signed
            // byte's bit pattern, so -1 goes out as 0xFF.
            if (this.nResultStrLen > 0) {
                Int32 i0 = (Int32)this.nResultStrLen;
                Byte[] tmp_szResultStr = new Byte[i0];
                Buffer.BlockCopy (this.szResultStr, 0, tmp_szResultStr, 0, i0);				
                ret = destBuf.writeBytes (ref tmp_szResultStr, i0);
                if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                    return ret;
                }
            }

            return ret;
        }
        /// <summary>
        /// Uses the same buffer checks as the packing entry point, but usedSize is taken from the
        /// read buffer whether or not unpacking succeeds.
        /// </summary>
        public tsf4g_tdr_csharp.TdrError.ErrorType unpack(ref Byte[] buffer, int size, ref int usedSize, uint cutVer) {
            if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }

            tsf4g_tdr_csharp.TdrReadBuf hostBuf = new tsf4g_tdr_csharp.TdrReadBuf (ref buffer, size);

            tsf4g_tdr_csharp.TdrError.ErrorType ret = unpack (ref hostBuf, cutVer);
            usedSize = hostBuf.getUsedSize ();

            return ret;
        }

        /// <summary>
        /// Reads the layout that pack writes and replaces szResultStr with a new array of exactly
        /// nResultStrLen entries, so after a successful read the array length equals the count.
        /// </summary>
        public tsf4g_tdr_csharp.TdrError.ErrorType  unpack(ref tsf4g_tdr_csharp.TdrReadBuf srcBuf, uint cutVer) {
            tsf4g_tdr_csharp.TdrError.ErrorType ret = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

            if (cutVer == 0 || CURRVERSION < cutVer) {
                cutVer = CURRVERSION;
            }
            if (BASEVERSION > cutVer) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
            }

            ret = srcBuf.readInt32 (ref this.iResultID);
            if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                return ret;
            }
            ret = srcBuf.readInt16 (ref this.nResultStrLen);
            if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                return ret;
            }
            if ((int)0 > this.nResultStrLen) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if ((int)256 < this.nResultStrLen) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            // The array is allocated after the range checks and before any bytes are read, and a
            // length of 0 leaves an empty, non-null array.
            this.szResultStr = new SByte[(int)nResultStrLen];

            if (this.nResultStrLen > 0) {
                Int32 i0 = (Int32)this.nResultStrLen;
                Byte[] tmp_szResultStr = new Byte[i0];
                ret = srcBuf.readBytes (ref tmp_szResultStr, i0);
                if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                    return ret;
                }
                // Bytes are copied back bit for bit, so 0xFF read from the buffer becomes -1.
                Buffer.BlockCopy (tmp_szResultStr, 0, this.szResultStr, 0, i0);
            }

            return ret;
        }

        public tsf4g_tdr_csharp.TdrError.ErrorType load(ref Byte[] buffer, int size, ref int usedSize, uint cutVer) {
            if (buffer == null || buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }

            tsf4g_tdr_csharp.TdrReadBuf hostBuf = new tsf4g_tdr_csharp.TdrReadBuf (ref buffer, size);

            tsf4g_tdr_csharp.TdrError.ErrorType ret = load (ref hostBuf, cutVer);
            usedSize = hostBuf.getUsedSize ();

            return ret;
        }
        /// <summary>
        /// Unlike unpack, this reads the array without regard to nResultStrLen and without
        /// range-checking it. It always reads 256 single bytes after the length, so a successful
        /// load consumes 4 + 2 + 256 = 262 bytes.
        /// </summary>
        public tsf4g_tdr_csharp.TdrError.ErrorType load(ref tsf4g_tdr_csharp.TdrReadBuf srcBuf, uint cutVer)
        {
            // disableEndian is applied to srcBuf before any field is read, so it affects every
            // read in this method.
            srcBuf.disableEndian();

            tsf4g_tdr_csharp.TdrError.ErrorType ret = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

            if (cutVer == 0 || CURRVERSION < cutVer) {
                cutVer = CURRVERSION;
            }
            if (BASEVERSION > cutVer) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
            }

            ret = srcBuf.readInt32 (ref this.iResultID);
            if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                return ret;
            }
            ret = srcBuf.readInt16 (ref this.nResultStrLen);
            if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                return ret;
            }
            // An existing array of 256 or more entries is reused, and only its first 256 entries
            // are overwritten.
            if (this.szResultStr == null || this.szResultStr.Length < 256)
            	this.szResultStr = new SByte[256];
            for (int i0=0; i0< 256; ++i0) {
                ret = srcBuf.readInt8(ref this.szResultStr[i0] );
                if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                    return ret;
                }
            }
            
            return ret;
        }

        /// <summary>
        /// Renders into a new TdrVisualBuf and returns its text even when an error stops rendering
        /// partway.
        /// </summary>
        public tsf4g_tdr_csharp.TdrError.ErrorType visualize(ref String buffer, int indent, char separator)
        {
            tsf4g_tdr_csharp.TdrVisualBuf hostBuf = new tsf4g_tdr_csharp.TdrVisualBuf ();
            tsf4g_tdr_csharp.TdrError.ErrorType ret = this.visualize (ref hostBuf, indent, separator);
            buffer = hostBuf.getVisualBuf ();
            return ret;
        }

        /// <summary>
        /// Prints the integer and the length, then an array header with nResultStrLen as its count,
        /// then each entry as two-digit hex, and ends with a separator.
        /// </summary>
        public tsf4g_tdr_csharp.TdrError.ErrorType visualize(ref tsf4g_tdr_csharp.TdrVisualBuf destBuf, int indent, char separator)
        {
            tsf4g_tdr_csharp.TdrError.ErrorType ret = tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR;

            ret = tsf4g_tdr_csharp.TdrBufUtil.printVariable (ref destBuf, indent, separator, "[iResultID]", "{0:d}", this.iResultID);
            if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                return ret;
            }
            ret = tsf4g_tdr_csharp.TdrBufUtil.printVariable (ref destBuf, indent, separator, "[nResultStrLen]", "{0:d}", this.nResultStrLen);
            if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                return ret;
            }


            // Enforces the same 0..256 range as pack, after both scalar fields have already been
            // printed.
            if ((int)0 > this.nResultStrLen) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if ((int)256 < this.nResultStrLen) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            ret = tsf4g_tdr_csharp.TdrBufUtil.printArray (ref destBuf, indent, separator, "[szResultStr]", (int)nResultStrLen);
            if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                return ret;
            }
            // Only the first nResultStrLen entries are printed, so a 256-entry array from load
            // with a length of 3 shows three values.
            for (int i0=0; i0< (int)nResultStrLen; ++i0) {
                ret = destBuf.sprintf ("0x{0:x2}", this.szResultStr[i0]);
                if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                    return ret;
                }
            }
            ret = destBuf.sprintf ("{0}", separator);
            if (ret != tsf4g_tdr_csharp.TdrError.ErrorType.TDR_NO_ERROR) {
                return ret;
            }
            
            return ret;
        }

        /// <summary>
        /// Wraps the array in a TdrReadBuf and delegates to the overload below. The result is
        /// therefore TDR_ERR_HAVE_NOT_SET_SIZEINFO unless the buffer check fails first.
        /// </summary>
        public tsf4g_tdr_csharp.TdrError.ErrorType getSizeInfo(Byte[] buffer, int size, ref UInt32 sizeInfo) {
            if (buffer.GetLength(0) == 0 || size > buffer.GetLength(0)) {
                return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_INVALID_BUFFER_PARAMETER;
            }
            tsf4g_tdr_csharp.TdrReadBuf hostBuf = new tsf4g_tdr_csharp.TdrReadBuf (ref buffer, size);
            tsf4g_tdr_csharp.TdrError.ErrorType ret = this.getSizeInfo (hostBuf, ref sizeInfo);
            return ret;
        }
        /// <summary>
        /// Returns TDR_ERR_HAVE_NOT_SET_SIZEINFO without reading srcBuf or changing sizeInfo.
        /// </summary>
        public tsf4g_tdr_csharp.TdrError.ErrorType getSizeInfo(tsf4g_tdr_csharp.TdrReadBuf srcBuf, ref UInt32 sizeInfo) {
            return tsf4g_tdr_csharp.TdrError.ErrorType.TDR_ERR_HAVE_NOT_SET_SIZEINFO;
        }

        public Int32 iResultID;
        /// <summary>
        /// Count of szResultStr entries that pack writes, unpack reads and visualize prints, and it
        /// must stay within 0..256 for those methods.
        /// </summary>
        public Int16 nResultStrLen;
        public SByte[] szResultStr;
    }
}
