using System;
using System.Text;

namespace EvleRen.Common
{
    public class Base64Helper
    {
        /// <summary>
        /// Encodes the text as GB2312 bytes before Base64, so characters outside that code page are
        /// not kept; Decrypt must use the same encoding.
        /// </summary>
        public static string Encrypt(string unicodestring)
        {
            return Convert.ToBase64String(System.Text.Encoding.GetEncoding("gb2312").GetBytes(unicodestring));
        }

        public static string Decrypt(string b64string)
        {
            return System.Text.Encoding.GetEncoding("gb2312").GetString(Convert.FromBase64String(b64string));
        }

    }
}
