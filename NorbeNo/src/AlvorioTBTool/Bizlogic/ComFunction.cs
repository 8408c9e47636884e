using System;
using System.Security.Cryptography;
using System.Text;

namespace AlvorioTBTool.Bizlogic
{
    public class ComFunction
    {
        /// <summary>
        /// MD5 of the string's UTF-8 bytes as 32 lower-case hex digits.
        /// </summary>
        public static string GetMD5(string value)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(value))).Replace("-", "").ToLower();
            }
        }
    }
}
