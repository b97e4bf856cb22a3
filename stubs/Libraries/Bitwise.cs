// Stand-in for the program's outside Bitwise library, which no registry serves: the UTF-8 bytes
// of part of a text.
namespace Bitwise
{
    public class Bitwise
    {
        public byte[] StringToBytes(string Text, int Start, int Count)
        {
            return System.Text.Encoding.UTF8.GetBytes(Text.Substring(Start, Count));
        }
    }
}
