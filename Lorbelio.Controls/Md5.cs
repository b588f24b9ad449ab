/*
 * Hashes a string with MD5 and returns the 16-byte digest as 32 uppercase hexadecimal characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Lorbelio.Controls
{
    public class Md5
    {
        string inputString;
        string outputString;
        /// <summary>
        /// 输入字符串
        /// </summary>
        public string InputString
        {
            set { inputString = value; }
        }
        /// <summary>
        /// 返回加密后字符串
        /// </summary>
        public string OutPutString
        {
            get { return outputString; }
        }

        /// <summary>
        /// 通过函数直接返回加密后字符
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        public static string GetMd5OutString(string inputString)
        {
            // Encoding.Default is the system code page, so the same text can hash differently on
            // machines set up differently; a null input throws.
            byte[] inputBytes = Encoding.Default.GetBytes(inputString);
            MD5 md = MD5.Create();
            byte[] outputBytes = md.ComputeHash(inputBytes);
            // BitConverter yields pairs such as "9E-10-7D"; removing the dashes leaves plain
            // uppercase hex.
            return BitConverter.ToString(outputBytes).Replace("-", "");
        }
    }
}
