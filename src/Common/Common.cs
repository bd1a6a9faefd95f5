/// <summary>
/// 常见的方法.
/// </summary>
namespace Common
{
    using System;
    using System.Text;

    /// <summary>
    /// 用于编码与解码Base64字符串.
    /// </summary>
    public sealed class Base64
    {
        /// <summary>
        /// 将字符串采取相应编码方式,进行Base64编码.
        /// </summary>
        /// <param name="encode">编码方式.</param>
        /// <param name="source">待编码字符串.</param>
        public static string EncodeBase64(Encoding encode, string source)
        {
            string ret = string.Empty;
            // GetBytes runs outside the try, so a null source throws ArgumentNullException instead
            // of being returned.
            byte[] bytes = encode.GetBytes(source);
            try
            {
                // For example, "ab" in UTF-8 gives bytes 0x61 0x62 and encodes to "YWI=".
                ret = Convert.ToBase64String(bytes);
            }
            catch
            {
                // On failure the source comes back unencoded.
                ret = source;
            }

            return ret;
        }

        /// <summary>
        /// 将字符串采用UTF-8编码方式,进行Base64编码.
        /// </summary>
        /// <param name="source">待编码字符串.</param>
        public static string EncodeBase64(string source)
        {
            return EncodeBase64(Encoding.UTF8, source);
        }

        /// <summary>
        /// 将返回结果进行指定方式的解码成中文.
        /// </summary>
        /// <param name="encode">编码方式.</param>
        /// <param name="result">待解码字符串.</param>
        public static string DecodeBase64(Encoding encode, string result)
        {
            string ret = string.Empty;
            try
            {
                // Input that is not valid Base64 throws here and is returned as is. Examples are
                // null, or "abc", whose length is not a multiple of four.
                byte[] bytes = Convert.FromBase64String(result);
                ret = encode.GetString(bytes);
            }
            catch
            {
                ret = result;
            }

            return ret;
        }

        /// <summary>
        /// 将返回结果进行UTF-8方式解码成中文.
        /// </summary>
        /// <param name="result">待解码的字符串.</param>
        public static string DecodeBase64(string result)
        {
            return DecodeBase64(Encoding.UTF8, result);
        }
    }

    /// <summary>
    /// 用于编码与解码UTF8编码的字符串.
    /// </summary>
    public class UTF8Code
    {
        /// <summary>
        /// 获取UTF8编码的字符串.
        /// 将字符串采用UTF-8编码方式,进行转码.
        /// </summary>
        /// <param name="input">原字符串.</param>
        public static string UTF8String(string input)
        {
            UTF8Encoding encoding = new System.Text.UTF8Encoding();
            return encoding.GetString(encoding.GetBytes(input));
        }
    }
}
