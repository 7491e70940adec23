/*
 * What the client tells the game server about itself inside the login request (CReqLoginXGame): nick,
 * age, gender, account, client and network type, operator, channel, version, then the OS version,
 * terminal, open id and head-image url, each string after its length. pack and unpack use the variable
 * layout (a string takes its length in bytes); load reads the fixed layout (every string at its full
 * size) in host byte order.
 */
using System;
using tsf4g_tdr_csharp;

namespace FrontierSvr
{
    /// <summary>
    /// pack and Read walk the fields in the same order, which is the wire order. A field added,
    /// removed or moved in one of them must be changed the same way in the other, or every later
    /// field is read from the wrong offset.
    /// </summary>
    public class TClientInfo
    {
        /// <summary>
        /// These are the upper bounds on each string's length. pack and unpack reject a larger
        /// length, and load reads exactly this many bytes for the string whatever its length field
        /// says.
        /// </summary>
        const int NickMax = 64, OSVersionMax = 64, TerminalMax = 64, OpenIDMax = 64, HeadUrlMax = 256;

        /// <summary>
        /// Each length field gives how many leading bytes of the array that follows it are sent.
        /// The array may be longer, and pack fails if it is shorter.
        /// </summary>
        public short nNickLen;
        public sbyte[] szNick;
        public sbyte chAge;
        public sbyte chGender;
        public short nAccountType;
        public short nClientType;
        public short nNetwork;
        public short nOperator;
        public int iChannel;
        public uint dwClientVersion;
        public short nOSVersionLen;
        public sbyte[] szOSVersion;
        public short nTerminalLen;
        public sbyte[] szTerminal;
        public short nOpenIDLen;
        public sbyte[] szOpenID;
        public short nHeadUrlLen;
        public sbyte[] szHeadUrl;

        /// <summary>
        /// Every step runs only while the previous one returned 0, so the first error stops the
        /// packing and is returned; the bytes written before it stay in the buffer.
        /// </summary>
        public TdrError.ErrorType pack(ref TdrWriteBuf destBuf, uint cutVer)
        {
            TdrError.ErrorType ret = PackText(destBuf, nNickLen, szNick, NickMax);
            if (ret == 0) ret = destBuf.writeInt8(chAge);
            if (ret == 0) ret = destBuf.writeInt8(chGender);
            if (ret == 0) ret = destBuf.writeInt16(nAccountType);
            if (ret == 0) ret = destBuf.writeInt16(nClientType);
            if (ret == 0) ret = destBuf.writeInt16(nNetwork);
            if (ret == 0) ret = destBuf.writeInt16(nOperator);
            if (ret == 0) ret = destBuf.writeInt32(iChannel);
            if (ret == 0) ret = destBuf.writeUInt32(dwClientVersion);
            if (ret == 0) ret = PackText(destBuf, nOSVersionLen, szOSVersion, OSVersionMax);
            if (ret == 0) ret = PackText(destBuf, nTerminalLen, szTerminal, TerminalMax);
            if (ret == 0) ret = PackText(destBuf, nOpenIDLen, szOpenID, OpenIDMax);
            if (ret == 0) ret = PackText(destBuf, nHeadUrlLen, szHeadUrl, HeadUrlMax);
            return ret;
        }

        public TdrError.ErrorType unpack(ref TdrReadBuf srcBuf, uint cutVer)
        {
            return Read(srcBuf, false);
        }

        public TdrError.ErrorType load(ref TdrReadBuf srcBuf, uint cutVer)
        {
            // Turns off the buffer's byte-order conversion so the numbers are read in host byte
            // order, as the fixed layout stores them.
            srcBuf.disableEndian();
            return Read(srcBuf, true);
        }

        TdrError.ErrorType Read(TdrReadBuf srcBuf, bool fixedLayout)
        {
            TdrError.ErrorType ret = ReadText(srcBuf, ref nNickLen, ref szNick, NickMax, fixedLayout);
            if (ret == 0) ret = srcBuf.readInt8(ref chAge);
            if (ret == 0) ret = srcBuf.readInt8(ref chGender);
            if (ret == 0) ret = srcBuf.readInt16(ref nAccountType);
            if (ret == 0) ret = srcBuf.readInt16(ref nClientType);
            if (ret == 0) ret = srcBuf.readInt16(ref nNetwork);
            if (ret == 0) ret = srcBuf.readInt16(ref nOperator);
            if (ret == 0) ret = srcBuf.readInt32(ref iChannel);
            if (ret == 0) ret = srcBuf.readUInt32(ref dwClientVersion);
            if (ret == 0) ret = ReadText(srcBuf, ref nOSVersionLen, ref szOSVersion, OSVersionMax, fixedLayout);
            if (ret == 0) ret = ReadText(srcBuf, ref nTerminalLen, ref szTerminal, TerminalMax, fixedLayout);
            if (ret == 0) ret = ReadText(srcBuf, ref nOpenIDLen, ref szOpenID, OpenIDMax, fixedLayout);
            if (ret == 0) ret = ReadText(srcBuf, ref nHeadUrlLen, ref szHeadUrl, HeadUrlMax, fixedLayout);
            return ret;
        }

        /// <summary>
        /// Writes the 16-bit length before checking it, so on a negative or too-large length the
        /// length is already in the buffer when the error comes back. Example: len 5 with an 8-byte
        /// text writes the length and the first 5 bytes; Buffer.BlockCopy keeps each sbyte's bits,
        /// so -1 goes out as 0xFF. A null text is copied as an empty array.
        /// </summary>
        static TdrError.ErrorType PackText(TdrWriteBuf destBuf, short len, sbyte[] text, int max)
        {
            TdrError.ErrorType ret = destBuf.writeInt16(len);
            if (ret != 0) return ret;
            if (0 > len) return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            if (max < len) return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            if (null != text && text.Length < len) return TdrError.ErrorType.TDR_ERR_VAR_ARRAY_CONFLICT;
            byte[] data = new byte[len];
            Buffer.BlockCopy(text ?? new sbyte[0], 0, data, 0, len);
            return destBuf.writeBytes(ref data, len);
        }

        /// <summary>
        /// In the variable layout len must lie in 0..max and exactly len bytes follow. The fixed
        /// layout skips those checks and always consumes max bytes, so text then has max entries
        /// while len keeps the value read. Example: fixed layout with nick length 5 reads 64 bytes.
        /// text is replaced even when readBytes fails, and that error is what returns.
        /// </summary>
        static TdrError.ErrorType ReadText(TdrReadBuf srcBuf, ref short len, ref sbyte[] text, int max, bool fixedLayout)
        {
            TdrError.ErrorType ret = srcBuf.readInt16(ref len);
            if (ret != 0) return ret;
            if (!fixedLayout && 0 > len) return TdrError.ErrorType.TDR_ERR_MINUS_REFER_VALUE;
            if (!fixedLayout && max < len) return TdrError.ErrorType.TDR_ERR_REFER_SURPASS_COUNT;
            int count = fixedLayout ? max : len;
            byte[] data = new byte[count];
            ret = srcBuf.readBytes(ref data, count);
            text = new sbyte[count];
            Buffer.BlockCopy(data, 0, text, 0, count);
            return ret;
        }

        /// <summary>
        /// Prints the fields in wire order; only the result of the last string's printing is
        /// returned.
        /// </summary>
        public TdrError.ErrorType visualize(ref TdrVisualBuf destBuf, int indent, char separator)
        {
            VisualText(ref destBuf, indent, separator, "[szNick]", nNickLen, szNick);
            TdrBufUtil.printVariable(ref destBuf, indent, separator, "[chAge]", "{0:d}", chAge);
            TdrBufUtil.printVariable(ref destBuf, indent, separator, "[chGender]", "{0:d}", chGender);
            TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nAccountType]", "{0:d}", nAccountType);
            TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nClientType]", "{0:d}", nClientType);
            TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nNetwork]", "{0:d}", nNetwork);
            TdrBufUtil.printVariable(ref destBuf, indent, separator, "[nOperator]", "{0:d}", nOperator);
            TdrBufUtil.printVariable(ref destBuf, indent, separator, "[iChannel]", "{0:d}", iChannel);
            TdrBufUtil.printVariable(ref destBuf, indent, separator, "[dwClientVersion]", "{0:d}", dwClientVersion);
            VisualText(ref destBuf, indent, separator, "[szOSVersion]", nOSVersionLen, szOSVersion);
            VisualText(ref destBuf, indent, separator, "[szTerminal]", nTerminalLen, szTerminal);
            VisualText(ref destBuf, indent, separator, "[szOpenID]", nOpenIDLen, szOpenID);
            return VisualText(ref destBuf, indent, separator, "[szHeadUrl]", nHeadUrlLen, szHeadUrl);
        }

        /// <summary>
        /// Prints the header with the length, then each byte as two hex digits, stopping at len or
        /// at the end of text, whichever comes first (none for a null text), and ends with the
        /// separator.
        /// </summary>
        static TdrError.ErrorType VisualText(ref TdrVisualBuf destBuf, int indent, char separator, string name, short len, sbyte[] text)
        {
            TdrBufUtil.printArray(ref destBuf, indent, separator, name, len);
            for (int i = 0; i < len && text != null && i < text.Length; i++)
            {
                destBuf.sprintf("0x{0:x2}", text[i]);
            }
            return destBuf.sprintf("{0}", separator);
        }
    }
}
