/*
 * A headerless stream of little-endian long and int values, read from a file or a byte array or
 * written to a file: the format of AIParam's data.
 */
using System.IO;

namespace Lockstep
{
    public class FileDataBuffer
    {
        private BinaryReader _reader;
        private BinaryWriter _writer;

        public void Initial(string path, bool read)
        {
            if (read)
                _reader = new BinaryReader(File.OpenRead(path));
            else
                _writer = new BinaryWriter(File.Create(path));
        }

        public void Initial(byte[] bytes)
        {
            _reader = new BinaryReader(new MemoryStream(bytes));
        }

        public long ReadLong() { return _reader.ReadInt64(); }

        public int ReadInt32() { return _reader.ReadInt32(); }

        public void WriteLong(long value) { _writer.Write(value); }

        public void WriteInt32(int value) { _writer.Write(value); }

        public void Close()
        {
            if (_reader != null) _reader.Close();
            if (_writer != null) _writer.Close();
        }
    }
}
