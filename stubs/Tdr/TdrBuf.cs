// Stand-in for the TSF4G TDR C# runtime (tsf4g_tdr_csharp), written from its callers: the error codes, the
// reader and writer the generated messages pack into (network byte order, big-endian, unless disableEndian
// asks for host order) and the varint used by the client, the relay and the servers alike: a 32-bit int
// is ZigZag-mapped ((n << 1) ^ (n >> 31)), then written as little-endian base-128 (7 bits a byte, high
// bit = more follows), at most 5 bytes.
using System;

namespace tsf4g_tdr_csharp
{
    public class TdrError
    {
        public enum ErrorType
        {
            TDR_NO_ERROR = 0,
            TDR_ERR_SHORT_BUF_FOR_WRITE,
            TDR_ERR_SHORT_BUF_FOR_READ,
            TDR_ERR_BAD_VARINT,
            TDR_ERR_INVALID_BUFFER_PARAMETER,
            TDR_ERR_MINUS_REFER_VALUE,
            TDR_ERR_REFER_SURPASS_COUNT,
            TDR_ERR_VAR_ARRAY_CONFLICT,
            TDR_ERR_CUTVER_TOO_SMALL,
            TDR_ERR_HAVE_NOT_SET_SIZEINFO,
        }
    }

    /// <summary>What every generated message offers through the base type the game passes around.</summary>
    public interface tsf4g_csharp_interface : IPackable
    {
        TdrError.ErrorType unpack(ref TdrReadBuf srcBuf, uint cutVer);
    }

    /// <summary>The call forms that leave cutVer out (0: the current version).</summary>
    public static class TdrCallForms
    {
        public static TdrError.ErrorType pack(this IPackable msg, ref byte[] buffer, int size, ref int usedSize)
        {
            return msg.pack(ref buffer, size, ref usedSize, 0);
        }

        public static TdrError.ErrorType unpack(this tsf4g_csharp_interface msg, ref TdrReadBuf srcBuf)
        {
            return msg.unpack(ref srcBuf, 0);
        }
    }

    public class TdrReadBuf
    {
        byte[] buf = new byte[0];
        int size, pos;
        bool bigEndian = true;

        public TdrReadBuf() { }
        public TdrReadBuf(ref byte[] buffer, int size) { set(ref buffer, size); }

        public void set(ref byte[] buffer, int size)
        {
            buf = buffer;
            this.size = size;
            pos = 0;
        }

        public void disableEndian() { bigEndian = false; }
        public int getUsedSize() { return pos; }
        public int getLeftSize() { return size - pos; }

        TdrError.ErrorType Read(int n, out ulong value)
        {
            value = 0;
            if (n > size - pos) return TdrError.ErrorType.TDR_ERR_SHORT_BUF_FOR_READ;
            for (int i = 0; i < n; i++)
                value |= (ulong)buf[pos + i] << (8 * (bigEndian ? n - 1 - i : i));
            pos += n;
            return TdrError.ErrorType.TDR_NO_ERROR;
        }

        public TdrError.ErrorType readInt8(ref sbyte dest) { ulong v; var r = Read(1, out v); dest = (sbyte)v; return r; }
        public TdrError.ErrorType readUInt8(ref byte dest) { ulong v; var r = Read(1, out v); dest = (byte)v; return r; }
        public TdrError.ErrorType readInt16(ref short dest) { ulong v; var r = Read(2, out v); dest = (short)v; return r; }
        public TdrError.ErrorType readUInt16(ref ushort dest) { ulong v; var r = Read(2, out v); dest = (ushort)v; return r; }
        public TdrError.ErrorType readInt32(ref int dest) { ulong v; var r = Read(4, out v); dest = (int)v; return r; }
        public TdrError.ErrorType readUInt32(ref uint dest) { ulong v; var r = Read(4, out v); dest = (uint)v; return r; }
        public TdrError.ErrorType readUInt64(ref ulong dest) { return Read(8, out dest); }

        public TdrError.ErrorType readVarInt32(ref int dest)
        {
            uint zigzag = 0;
            for (int i = 0; i < 5; i++)
            {
                if (pos >= size) return TdrError.ErrorType.TDR_ERR_SHORT_BUF_FOR_READ;
                byte b = buf[pos++];
                zigzag |= (uint)(b & 0x7f) << (7 * i);
                if ((b & 0x80) == 0)
                {
                    dest = (int)(zigzag >> 1) ^ -(int)(zigzag & 1);
                    return TdrError.ErrorType.TDR_NO_ERROR;
                }
            }
            return TdrError.ErrorType.TDR_ERR_BAD_VARINT;
        }

        /// <summary>Copies n bytes into dest[0..n); dest is not reallocated.</summary>
        public TdrError.ErrorType readBytes(ref byte[] dest, int n)
        {
            if (n < 0 || n > size - pos) return TdrError.ErrorType.TDR_ERR_SHORT_BUF_FOR_READ;
            Array.Copy(buf, pos, dest, 0, n);
            pos += n;
            return TdrError.ErrorType.TDR_NO_ERROR;
        }
    }

    public class TdrWriteBuf
    {
        byte[] buf = new byte[0];
        int size, pos;

        public TdrWriteBuf() { }
        /// <summary>Writes in place into the caller's array, from its start.</summary>
        public TdrWriteBuf(ref byte[] buffer, int size) { set(ref buffer, size); }

        public void set(ref byte[] buffer, int size)
        {
            buf = buffer;
            this.size = size;
            pos = 0;
        }

        public byte[] getBeginPtr() { return buf; }
        public int getUsedSize() { return pos; }

        TdrError.ErrorType Write(int n, ulong value)
        {
            if (n > size - pos) return TdrError.ErrorType.TDR_ERR_SHORT_BUF_FOR_WRITE;
            for (int i = 0; i < n; i++) buf[pos + i] = (byte)(value >> (8 * (n - 1 - i)));
            pos += n;
            return TdrError.ErrorType.TDR_NO_ERROR;
        }

        public TdrError.ErrorType writeInt8(sbyte src) { return Write(1, (byte)src); }
        public TdrError.ErrorType writeUInt8(byte src) { return Write(1, src); }
        public TdrError.ErrorType writeInt16(short src) { return Write(2, (ushort)src); }
        public TdrError.ErrorType writeUInt16(ushort src) { return Write(2, src); }
        public TdrError.ErrorType writeInt32(int src) { return Write(4, (uint)src); }
        public TdrError.ErrorType writeUInt32(uint src) { return Write(4, src); }
        public TdrError.ErrorType writeUInt64(ulong src) { return Write(8, src); }

        public TdrError.ErrorType writeVarInt32(int src)
        {
            uint zigzag = (uint)((src << 1) ^ (src >> 31));
            int start = pos;
            do
            {
                if (pos >= size)
                {
                    pos = start;
                    return TdrError.ErrorType.TDR_ERR_SHORT_BUF_FOR_WRITE;
                }
                byte b = (byte)(zigzag & 0x7f);
                zigzag >>= 7;
                buf[pos++] = (byte)(zigzag != 0 ? b | 0x80 : b);
            } while (zigzag != 0);
            return TdrError.ErrorType.TDR_NO_ERROR;
        }

        public TdrError.ErrorType writeBytes(ref byte[] src, int n)
        {
            if (n < 0 || n > size - pos) return TdrError.ErrorType.TDR_ERR_SHORT_BUF_FOR_WRITE;
            Array.Copy(src, 0, buf, pos, n);
            pos += n;
            return TdrError.ErrorType.TDR_NO_ERROR;
        }
    }
}
