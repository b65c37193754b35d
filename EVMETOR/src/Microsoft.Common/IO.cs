using System.IO;
using System.Text;

namespace Microsoft.Common
{
    /// <summary>Whole-file text reads and writes of the POS client.</summary>
    public static class IO
    {
        public static string ReadStrFromFile(string path, Encoding encoding)
        {
            return File.ReadAllText(path, encoding);
        }

        /// <summary>Writes the text in the system's default encoding, the one ReadStrFromFile's callers read it back with.</summary>
        public static void WriteStrToFile(string path, string text)
        {
            File.WriteAllText(path, text, Encoding.Default);
        }
    }
}
