// Stand-in for the program's outside BinaryFile library, which no registry serves: it writes
// bytes to the stream it was given.
using System.IO;

namespace BinaryFile
{
    public class BinaryFile
    {
        private Stream stream;

        public BinaryFile(Stream Stream, bool Unused)
        {
            stream = Stream;
        }

        public void WriteBytes(byte[] Bytes)
        {
            stream.Write(Bytes, 0, Bytes.Length);
        }
    }
}
