/*
 * Two static helpers. One shifts each character up or down by its 1-based position, and the two
 * shifts undo each other. The other hashes a string with SHA-512 and writes out the digest bytes
 * as decimal text.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;

public static class Translation_1
{
    public static string Start(string Content)
    {
        char[] chars = Content.ToArray();
        StringBuilder result = new StringBuilder();
        // The shift equals the 1-based position. For example, "ab" becomes "bd": 'a' plus 1 gives
        // 'b', and 'b' plus 2 gives 'd'.
        for (int position = 1; position <= Content.Length; position++)
        {
            result.Append((char)(chars[position - 1] + position));
        }
        return result.ToString();
    }

    public static string ReverseTranslation(string Content)
    {
        char[] chars = Content.ToArray();
        StringBuilder result = new StringBuilder();
        for (int position = 1; position <= Content.Length; position++)
        {
            // Subtracting the same positions restores the text that Start produced.
            result.Append((char)(chars[position - 1] - position));
        }
        return result.ToString();
    }
}

public static class Translation
{
    static System.Security.Cryptography.SHA512Managed managed = new System.Security.Cryptography.SHA512Managed();
    static System.Text.UnicodeEncoding code = new System.Text.UnicodeEncoding();

    public static string Encode(string Content)
    {
        byte[] aResult;
        // The lock serializes calls to the single shared hash instance. The string is hashed as
        // UTF-16 bytes.
        lock (managed) aResult = managed.ComputeHash(code.GetBytes(Content));
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < aResult.Length; i++)
        {
            // Bytes are joined without separators, so the output length varies.
            result.Append(aResult[i]);
        }
        return result.ToString();
    }
}
