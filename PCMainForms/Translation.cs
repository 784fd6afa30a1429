/*
 * Hashes a string with SHA-512 over its UTF-16 bytes and joins each hash byte as an unpadded
 * decimal number, so bytes 7 and 200 give "7200". The shared hasher is locked during each hash.
 */
using System.Text;
using System.Security.Cryptography;

namespace PCMainForms
{
    public class Translation
    {
        private static UnicodeEncoding code = new System.Text.UnicodeEncoding();
        private static SHA512Managed managed = new SHA512Managed();
        public static string Encode(string Content)
        {
            byte[] CodePass;
            lock (managed) CodePass = managed.ComputeHash(code.GetBytes(Content));

            StringBuilder result = new StringBuilder();
            for (int i = 0; i < CodePass.Length; i++)
            {
                result.Append(CodePass[i]);
            }
            return result.ToString();
        }
    }
}
