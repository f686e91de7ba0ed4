/*
 * Round-trips a string through UTF-8 bytes, so characters UTF-8 cannot encode come back as
 * replacement characters.
 */
using System.Text;

namespace Common
{
    public class UTF8Code
    {
        public static string UTF8String(string input)
        {
            UTF8Encoding converter = new UTF8Encoding();
            return converter.GetString(converter.GetBytes(input));
        }
    }
}
