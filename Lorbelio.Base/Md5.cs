/*
 * Turns a string into the 32-character uppercase hex form of its MD5 hash.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Lorbelio.Base
{
    /// <summary>
    /// MD5加密
    /// </summary>
    public class Md5
    {
        private string inputString;
        /// <summary>
        /// 输入的字串
        /// </summary>
        public string InputString
        {
            set { inputString = value; }
        }

        private string outputString;
        /// <summary>
        /// 输出的加密串
        /// </summary>
        public string OutPutString
        {
            get { return outputString; }
        }


        /// <summary>
        /// Bytes come from Encoding.Default, the platform's default code page, so non-ASCII input
        /// can hash differently between machines.
        /// </summary>
        public static string GetMd5OutString(string inputString)
        {
            //将字符串转为byte[]
            byte[] buffer = System.Text.Encoding.Default.GetBytes(inputString);
            //执行md5加密
            MD5 md5 = MD5.Create();
            byte[] outputBytes = md5.ComputeHash(buffer);

            // BitConverter yields dash-separated uppercase pairs; stripping the dashes leaves 32
            // hex characters.
            return BitConverter.ToString(outputBytes).Replace("-", "");  
        }
    }
}
