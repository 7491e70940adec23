/*
 * Serializes one record made of a player ID, a uin value, two counted int arrays and a counted
 * signed-byte buffer, using the tsf4g TDR buffers. pack writes each count followed by exactly that
 * many elements, and unpack reads the same layout back. unpack rejects counts above 20, 10 or 256
 * and allocates arrays sized to the counts it reads. load instead reads a fixed layout in which
 * every array takes its full capacity whatever its count is. visualize renders the fields as text,
 * and the byte[] overload of each operation only validates the buffer, wraps it in a TDR buffer
 * object and delegates.
 */
using System;
using tsf4g_tdr_csharp;


namespace FrontierSvr
{
    public class TBoardRoundInfo : tsf4g_csharp_interface, IPackable, IUnpackable
    {
        /// <summary>
        /// BASEVERSION and CURRVERSION bound the cutVer accepted by pack, unpack and load; with
        /// both at 1, every accepted cutVer ends up as 1.
        /// </summary>
        public static readonly uint BASEVERSION = 1;
        public static readonly uint CURRVERSION = 1;
        /// <summary>
        /// Set to -1 by construct and carried as the first 4 bytes of both the compact and the
        /// fixed layout.
        /// </summary>
        public int iPlayerID;
        public uint dwUin;
        /// <summary>
        /// Number of IntAttr entries that pack writes and visualize prints; pack, unpack and
        /// visualize reject values above 20.
        /// </summary>
        public byte bIntAttrNum;
        public int[] IntAttr;
        /// <summary>
        /// Number of Int64Attr entries, capped at 10 by pack, unpack and visualize; each entry is
        /// an int read and written as 32 bits.
        /// </summary>
        public byte bInt64AttrNum;
        public int[] Int64Attr;
        /// <summary>
        /// Length of szBoardBuf in use, a signed short that must lie in 0..256 for pack, unpack and
        /// visualize; construct sets it to 0.
        /// </summary>
        public short nBoardBufLen;
        public sbyte[] szBoardBuf;

        public TBoardRoundInfo()
        {
        }

        /// <summary>
        /// Resets the scalar fields and always returns TDR_NO_ERROR; the arrays are left as they
        /// are, so on a fresh object they stay null until unpack, load or the caller fills them.
        /// </summary>
        public TdrError.ErrorType construct()
        {
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            this.iPlayerID = -1;
            this.dwUin = 0;
            this.bIntAttrNum = 0;
            this.bInt64AttrNum = 0;
            this.nBoardBufLen = 0;
            return iRet;
        }

        /// <summary>
        /// Requires a non-null, non-empty buffer holding at least size bytes, packs into a
        /// TdrWriteBuf over it, and only on success writes back the buffer from getBeginPtr and the
        /// written byte count into usedSize; on any error both ref arguments keep their prior
        /// values.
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
        public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer)
        {
            // Writes fields in declaration order, each count just before its elements, and stops
            // at the first failing write. Example: bIntAttrNum 2, bInt64AttrNum 1 and nBoardBufLen
            // 3 give 4+4+1+2*4+1+1*4+2+3 = 27 bytes.
            int i;
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            // A cutVer of 0, or one newer than CURRVERSION, means the current version; the result
            // is then at least 1, so the BASEVERSION check below can only fail if BASEVERSION is
            // raised above a requested cutVer.
            if (cutVer == 0 || CURRVERSION < cutVer)
            {
                cutVer = CURRVERSION;
            }
            if (BASEVERSION > cutVer)
            {
                return TdrError.ErrorType.TDR_ERR_CUTVER_TOO_SMALL;
            }
            iRet = destBuf.writeInt32(this.iPlayerID);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = destBuf.writeUInt32(this.dwUin);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = destBuf.writeUInt8(this.bIntAttrNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            // The count byte is already in destBuf when this limit fails, but the error returns
            // before any element is written.
            if (bIntAttrNum > 20)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            // An array holding fewer entries than the count is refused with
            // TDR_ERR_VAR_ARRAY_CONFLICT; entries past the count are not written.
            if (this.IntAttr != null && this.IntAttr.Length < this.bIntAttrNum)
            {
                return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
            }
            for (i = 0; i < this.bIntAttrNum; i++)
            {
                iRet = destBuf.writeInt32(this.IntAttr[i]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            iRet = destBuf.writeUInt8(this.bInt64AttrNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            // Same limit-then-length checks as for IntAttr, with a cap of 10.
            if (bInt64AttrNum > 10)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            if (this.Int64Attr != null && this.Int64Attr.Length < this.bInt64AttrNum)
            {
                return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
            }
            for (i = 0; i < this.bInt64AttrNum; i++)
            {
                // Int64Attr entries are ints, so each takes 4 bytes on the wire, just like an
                // IntAttr entry.
                iRet = destBuf.writeInt32(this.Int64Attr[i]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            iRet = destBuf.writeInt16(this.nBoardBufLen);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            // nBoardBufLen is signed, so a negative length gets its own error code in addition to
            // the 256 cap.
            if (0 > nBoardBufLen)
            {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (256 < this.nBoardBufLen)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            if (this.szBoardBuf != null && this.szBoardBuf.Length < this.nBoardBufLen)
            {
                return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
            }
            // The sbyte data is copied into a byte[] because writeBytes takes bytes; BlockCopy
            // keeps the bit pattern, so -1 goes out as 0xFF. A length of 0 writes nothing after
            // the length field.
            if (nBoardBufLen > 0)
            {
                int tmpTdrdataLen = this.nBoardBufLen;
                byte[] tmpTdrdata = new byte[tmpTdrdataLen];
                System.Buffer.BlockCopy(this.szBoardBuf, 0, tmpTdrdata, 0, tmpTdrdataLen);
                iRet = destBuf.writeBytes(ref tmpTdrdata, tmpTdrdataLen);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            return iRet;
        }

        /// <summary>
        /// usedSize is set even when unpack fails partway, so after an error it marks where parsing
        /// stopped.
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
        /// Mirrors pack: it reads each count, checks it against the same limits, then replaces the
        /// array with a new one of exactly that length before filling it, so after success each
        /// array's Length equals its count. On an early error, fields read so far keep their new
        /// values and later fields keep their old ones.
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
            iRet = srcBuf.readInt32(ref this.iPlayerID);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = srcBuf.readUInt32(ref this.dwUin);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = srcBuf.readUInt8(ref this.bIntAttrNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (bIntAttrNum > 20)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            // The array is always reallocated, even for a count of 0, which leaves an empty array
            // rather than null.
            this.IntAttr = new int[(int)bIntAttrNum];
            for (i = 0; i < this.bIntAttrNum; i++)
            {
                iRet = srcBuf.readInt32(ref this.IntAttr[i]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            iRet = srcBuf.readUInt8(ref this.bInt64AttrNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (bInt64AttrNum > 10)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            this.Int64Attr = new int[(int)bInt64AttrNum];
            for (i = 0; i < this.bInt64AttrNum; i++)
            {
                iRet = srcBuf.readInt32(ref this.Int64Attr[i]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            iRet = srcBuf.readInt16(ref this.nBoardBufLen);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (0 > nBoardBufLen)
            {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (256 < this.nBoardBufLen)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            // Allocated even for length 0, giving an empty array.
            this.szBoardBuf = new sbyte[(int)nBoardBufLen];
            if (nBoardBufLen > 0)
            {
                int tmpTdrdataLen = this.nBoardBufLen;
                byte[] tmpTdrdata = new byte[tmpTdrdataLen];
                iRet = srcBuf.readBytes(ref tmpTdrdata, tmpTdrdataLen);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
                // BlockCopy restores the signed values bit for bit, so a read byte 0xFF lands as
                // -1.
                System.Buffer.BlockCopy(tmpTdrdata, 0, this.szBoardBuf, 0, tmpTdrdataLen);
            }
            return iRet;
        }

        /// <summary>
        /// Same buffer validation and usedSize reporting as the unpack overload, but it parses the
        /// fixed layout of load.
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
        /// Reads a fixed-size image in which IntAttr, Int64Attr and szBoardBuf are read to full
        /// capacity (20, 10 and 256 entries) whatever their counts say; the counts are stored but
        /// are neither range-checked nor used to limit reads. The total is 4+4+1+80+1+40+2+256 =
        /// 388 bytes.
        /// </summary>
        public TdrError.ErrorType load(ref TdrReadBuf srcBuf, uint cutVer)
        {
            // Called before any read, so every field in load is read under the setting
            // disableEndian applies to srcBuf.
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
            iRet = srcBuf.readInt32(ref this.iPlayerID);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = srcBuf.readUInt32(ref this.dwUin);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = srcBuf.readUInt8(ref this.bIntAttrNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            // An existing array of at least 20 entries is reused, and only its first 20 entries
            // are overwritten.
            if (this.IntAttr == null || this.IntAttr.Length < 20)
            {
                this.IntAttr = new int[20];
            }
            for (i = 0; i < 20; i++)
            {
                iRet = srcBuf.readInt32(ref this.IntAttr[i]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            iRet = srcBuf.readUInt8(ref this.bInt64AttrNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (this.Int64Attr == null || this.Int64Attr.Length < 10)
            {
                this.Int64Attr = new int[10];
            }
            for (i = 0; i < 10; i++)
            {
                iRet = srcBuf.readInt32(ref this.Int64Attr[i]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            iRet = srcBuf.readInt16(ref this.nBoardBufLen);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (this.szBoardBuf == null || this.szBoardBuf.Length < 256)
            {
                this.szBoardBuf = new sbyte[256];
            }
            for (i = 0; i < 256; i++)
            {
                // The board buffer is read one signed byte at a time rather than through
                // readBytes.
                iRet = srcBuf.readInt8(ref this.szBoardBuf[i]);
                if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    return iRet;
                }
            }
            return iRet;
        }

        /// <summary>
        /// Renders into a fresh TdrVisualBuf and returns its text even when visualize fails, in
        /// which case the string holds the output up to the failing field.
        /// </summary>
        public TdrError.ErrorType visualize(ref string buffer, int indent, char separator)
        {
            TdrVisualBuf destBuf = new TdrVisualBuf();
            TdrError.ErrorType iRet = this.visualize(ref destBuf, indent, separator);
            buffer = destBuf.getVisualBuf();
            return iRet;
        }
        /// <summary>
        /// Prints each scalar through printVariable, with counts in 0x-prefixed two-digit hex. Each
        /// array then gets a header, its counted elements and a trailing separator. Counts are
        /// range-checked again before their arrays are walked, so an out-of-range count ends the
        /// output with an error.
        /// </summary>
        public TdrError.ErrorType visualize(ref TdrVisualBuf destBuf, int indent, char separator)
        {
            TdrError.ErrorType iRet = TdrError.ErrorType.TDR_NO_ERROR;
            iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iPlayerID]", "{0:d}", this.iPlayerID);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[dwUin]", "{0:d}", this.dwUin);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[bIntAttrNum]", "0x{0:x2}", this.bIntAttrNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (bIntAttrNum > 20)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            iRet = TdrBufUtil.printArray(ref destBuf, indent, separator, "[IntAttr]", this.bIntAttrNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            for (int tmpTdrCount = 0; tmpTdrCount < this.bIntAttrNum; tmpTdrCount++)
            {
                iRet = destBuf.sprintf("{0:d}", this.IntAttr[tmpTdrCount]);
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
            iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[bInt64AttrNum]", "0x{0:x2}", this.bInt64AttrNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (bInt64AttrNum > 10)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            iRet = TdrBufUtil.printArray(ref destBuf, indent, separator, "[Int64Attr]", this.bInt64AttrNum);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            for (int tmpTdrCount = 0; tmpTdrCount < this.bInt64AttrNum; tmpTdrCount++)
            {
                iRet = destBuf.sprintf("{0:d}", this.Int64Attr[tmpTdrCount]);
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
            iRet = TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nBoardBufLen]", "{0:d}", this.nBoardBufLen);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            if (0 > nBoardBufLen)
            {
                return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            }
            if (256 < nBoardBufLen)
            {
                return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            }
            iRet = TdrBufUtil.printArray(ref destBuf, indent, separator, "[szBoardBuf]", this.nBoardBufLen);
            if (iRet != TdrError.ErrorType.TDR_NO_ERROR)
            {
                return iRet;
            }
            for (int tmpTdrCount = 0; tmpTdrCount < this.nBoardBufLen; tmpTdrCount++)
            {
                // Board bytes print as two-digit hex; a negative sbyte shows as its two's
                // complement, so -1 prints as 0xff.
                iRet = destBuf.sprintf("0x{0:x2}", this.szBoardBuf[tmpTdrCount]);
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
        /// Checks only emptiness and size before wrapping the buffer; the overload below returns
        /// TDR_ERR_HAVE_NOT_SET_SIZEINFO for any input, so sizeInfo is never written.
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
