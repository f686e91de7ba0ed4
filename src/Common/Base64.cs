/*
 * Converts strings to and from Base64 text: encoding turns the string into bytes with the given
 * text encoding (UTF-8 by default) and Base64-encodes them, and decoding reverses both steps. Each
 * direction returns its input unchanged when the step inside its try block throws.
 */
using System;
using System.Text;


namespace Common
{
    /// <summary>
    /// Base64的编码和解码
    /// </summary>
    public sealed class Base64
    {
        /// <summary>
        /// 将原始字符串采用Base64进行编码
        /// </summary>
        /// <param name="encode">编码</param>
        /// <param name="source">需要编码的原始字符串</param>
        /// <returns>编码后的字符串</returns>
        public static string EncodeBase64(Encoding encode, string source)
        {
            string str = string.Empty;
            byte[] bytes = encode.GetBytes(source);
            try
            {
                // Only this conversion is guarded, and if it throws the original text comes back
                // instead of Base64. Example: "hi" in UTF-8 gives bytes 68 69 and the result
                // "aGk=".
                str = Convert.ToBase64String(bytes);
            }
            catch
            {
                str = source;
            }
            return str;
        }

        /// <summary>
        /// 采用默认的UTF8编码将原始字符串进行编码
        /// </summary>
        /// <param name="source">需要编码的原始字符串</param>
        /// <returns>编码后的字符串</returns>
        public static string EncodeBase64(string source)
        {
            return Base64.EncodeBase64(Encoding.UTF8, source);
        }

        /// <summary>
        /// 解码Base64字符串
        /// </summary>
        /// <param name="encode">解码</param>
        /// <param name="result">经Base64编码后的字符串</param>
        /// <returns>解码后的字符串</returns>
        public static string DecodeBase64(Encoding encode, string result)
        {
            string decode = string.Empty;
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                // If the bytes cannot be turned back into text, the caller gets the Base64 input
                // back, so a returned string does not prove that decoding succeeded.
                decode = encode.GetString(bytes);
            }
            catch
            {
                decode = result;
            }
            return decode;
        }

        /// <summary>
        /// 采用默认的UTF8编码解码Base64字符串
        /// </summary>
        /// <param name="result">经Base64编码后的字符串</param>
        /// <returns>解码后的字符串</returns>
        public static string DecodeBase64(string result)
        {
            return Base64.DecodeBase64(Encoding.UTF8, result);
        }

    }

}
