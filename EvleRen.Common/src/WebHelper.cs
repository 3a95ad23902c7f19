/*
 * Fetches web pages over HTTP GET or POST and converts text to and from URL-encoded form, with
 * GB2312 as the default encoding and UTF-8 variants alongside. Each public overload picks an
 * encoding and hands off to one worker method that sends the request or does the conversion. The
 * GET helpers turn any failure into an empty string. The POST helper returns empty only when
 * getting the response fails. The URL encoder and decoder walk the string one character at a time,
 * writing each byte of a multi-byte character as its own %XX escape and joining runs of escapes
 * back into characters.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace EvleRen.Common
{
    public class WebHelper
    {
        /// <summary>
        /// Sent as the User-Agent header by every request method here.
        /// </summary>
        private const string UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1 )";

        public static string GetContentUTF8(string url)
        {
            Encoding encoding = Encoding.UTF8;
            return GetContent(url, encoding);
        }

        /// <summary>
        /// Uses GB2312 when no encoding is given; GetContentUTF8 is the UTF-8 counterpart.
        /// </summary>
        public static string GetContent(string url)
        {
            Encoding encoding = Encoding.GetEncoding("gb2312");
            return GetContent(url, encoding);
        }

        /// <summary>
        /// Sends the caller's default credentials and reads the whole body with the given encoding.
        /// Any exception gives an empty string, so an error and an empty page look the same to the
        /// caller.
        /// </summary>
        public static string GetContent(string url, Encoding encoding)
        {
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Credentials = CredentialCache.DefaultCredentials;
                request.UserAgent = UserAgent;
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                Stream stream = response.GetResponseStream();
                StreamReader reader = new StreamReader(stream, encoding);
                string content = reader.ReadToEnd();
                reader.Close();
                response.Close();
                return content;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reads a GET response as UTF-8 in chunks of 256 chars with a two-second timeout; any
        /// failure, including a timeout, gives an empty string.
        /// </summary>
        public static string GetModel(string strUrl)
        {
            // Each chunk is appended to an empty string, so an empty body ends up as an empty string.
            string result = "";
            HttpWebResponse response = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
                // The timeout is in milliseconds, so 2000 is two seconds.
                request.Timeout = 2000;
                request.UserAgent = UserAgent;
                response = (HttpWebResponse)request.GetResponse();
                Stream stream = response.GetResponseStream();
                Encoding encoding = Encoding.GetEncoding("utf-8");
                StreamReader reader = new StreamReader(stream, encoding);
                char[] buffer = new char[256];
                int count = reader.Read(buffer, 0, buffer.Length);
                while (count > 0)
                {
                    string part = new string(buffer, 0, count);
                    result += part;
                    count = reader.Read(buffer, 0, buffer.Length);
                }
                stream.Close();
            }
            catch (Exception)
            {
                // response is still null if GetResponse itself threw, hence the check before
                // closing.
                if (response != null)
                    response.Close();
                result = "";
            }
            return result;
        }

        public static string PostModel(string strUrl, string strParm)
        {
            return PostModel(strUrl, strParm, Encoding.GetEncoding("gb2312"));
        }

        public static string PostModelUTF8(string strUrl, string strParm)
        {
            return PostModel(strUrl, strParm, Encoding.UTF8);
        }

        /// <summary>
        /// Encodes the form body and decodes the reply with the same encoding.
        /// </summary>
        public static string PostModel(string strUrl, string strParm, Encoding encode)
        {
            byte[] data = encode.GetBytes(strParm);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
            request.Method = "POST";
            request.UserAgent = UserAgent;
            request.ContentType = "application/x-www-form-urlencoded";
            // ContentLength must be the byte count, not the character count: a two-byte GB2312
            // character counts as 2.
            request.ContentLength = data.Length;
            // Failures while opening or writing the request stream are not caught here and reach
            // the caller; only errors from GetResponse become an empty string.
            Stream requestStream = request.GetRequestStream();
            requestStream.Write(data, 0, data.Length);
            requestStream.Close();
            WebResponse response = null;
            try
            {
                response = request.GetResponse();
            }
            catch (Exception)
            {
                return "";
            }
            Stream responseStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(responseStream, encode);
            char[] buffer = new char[256];
            int count = reader.Read(buffer, 0, buffer.Length);
            // Starts as null, so a reply with an empty body returns null rather than an empty
            // string.
            string result = null;
            while (count > 0)
            {
                result += new string(buffer, 0, count);
                count = reader.Read(buffer, 0, buffer.Length);
            }
            reader.Close();
            response.Close();
            return result;
        }

        public static string UrlEncode(string url)
        {
            return UrlEncode(url, Encoding.GetEncoding("gb2312"));
        }

        public static string UrlEncodeUTF8(string url)
        {
            return UrlEncode(url, Encoding.UTF8);
        }

        /// <summary>
        /// Encodes one character (or surrogate pair) at a time, so multi-byte characters turn into one
        /// %XX per byte. For example, a two-byte GB2312 character becomes something like %D6%D0.
        /// </summary>
        private static string UrlEncode(string url, Encoding encoding)
        {
            StringBuilder sb = new StringBuilder();
            int offset = 0;
            // Scratch byte buffer written at a moving offset; it is not cleared between
            // characters.
            byte[] buffer = new byte[256];
            for (int i = 0; i < url.Length; i++)
            {
                // A surrogate pair is encoded together as one character, and the loop index is
                // moved past its low half further down.
                int charCount = char.IsSurrogatePair(url, i) ? 2 : 1;
                int byteCount = encoding.GetBytes(url, i, charCount, buffer, offset);
                // When a character encodes to one byte, a space becomes '+', the listed marks and
                // letters or digits stay as they are, and anything else becomes %XX, so '/' turns
                // into %2F.
                if (byteCount == 1)
                {
                    char ch = url[i];
                    switch (ch)
                    {
                        case ' ':
                            sb.Append('+');
                            break;
                        case '!':
                        case '\'':
                        case '(':
                        case ')':
                        case '*':
                        case '-':
                        case '.':
                        case '_':
                            sb.Append(ch);
                            break;
                        default:
                            if (char.IsLetterOrDigit(ch))
                            {
                                sb.Append(ch);
                            }
                            else
                            {
                                sb.Append("%" + buffer[offset].ToString("X2"));
                            }
                            break;
                    }
                }
                else
                {
                    // Every byte of a multi-byte character is escaped.
                    for (int j = 0; j < byteCount; j++)
                    {
                        sb.Append("%" + buffer[offset + j].ToString("X2"));
                    }
                }
                offset += byteCount;
                // Skips the low surrogate already encoded with its high half.
                i += charCount - 1;
                // Restarting the offset before the end keeps each write inside the 256-byte
                // buffer: one character or pair needs at most 4 bytes in UTF-8, and 248 plus 4
                // stays below 256.
                if (offset >= 248)
                {
                    offset = 0;
                }
            }
            return sb.ToString();
        }

        public static string UrlDecode(string url)
        {
            return UrlDecode(url, Encoding.GetEncoding("gb2312"));
        }

        public static string UrlDecodeUTF8(string url)
        {
            return UrlDecode(url, Encoding.UTF8);
        }

        private static bool IsHexChar(char ch)
        {
            return ('0' <= ch && ch <= '9') || ('a' <= ch && ch <= 'f') || ('A' <= ch && ch <= 'F');
        }

        /// <summary>
        /// For "a+%41%42", 'a' is copied and '+' becomes a space. Bytes 0x41 and 0x42 are then
        /// decoded together at the end, giving "a AB".
        /// </summary>
        private static string UrlDecode(string url, Encoding encoding)
        {
            // Bytes from consecutive %XX escapes are collected here and decoded together, so a
            // character split over several escapes comes out whole.
            byte[] bytes = new byte[256];
            char[] chars = new char[256];
            int charCount = 0;
            StringBuilder sb = new StringBuilder();
            int byteCount = 0;
            // A Decoder keeps a partial multi-byte sequence between calls, which matters when the
            // buffer is flushed mid-stream.
            Decoder decoder = encoding.GetDecoder();
            for (int i = 0; i < url.Length; i++)
            {
                char ch = url[i];
                if (ch == '%')
                {
                    // A lone '%' at the very end is kept as literal text after any pending bytes
                    // are flushed.
                    if (i + 1 >= url.Length)
                    {
                        if (byteCount > 0)
                        {
                            charCount = decoder.GetChars(bytes, 0, byteCount, chars, 0, true);
                            sb.Append(new string(chars, 0, charCount));
                            byteCount = 0;
                        }
                        sb.Append(ch);
                        break;
                    }
                    // A '%' that doesn't start a full %XX escape is kept as literal text below, so
                    // pending bytes are decoded first to keep the output in order.
                    if (byteCount > 0 && !(i + 2 < url.Length && IsHexChar(url[i + 1]) && IsHexChar(url[i + 2])))
                    {
                        charCount = decoder.GetChars(bytes, 0, byteCount, chars, 0, true);
                        sb.Append(new string(chars, 0, charCount));
                        byteCount = 0;
                    }
                    // A '%' followed by a non-hex char is written as '%', and the next char is
                    // handled on the next pass, so "%zz" stays "%zz".
                    if (IsHexChar(url[i + 1]))
                    {
                        i++;
                    }
                    else
                    {
                        sb.Append("%");
                        continue;
                    }
                    // A single hex digit at the end, as in "ab%4", is kept as the text "%4".
                    if (i + 1 >= url.Length)
                    {
                        sb.Append("%" + url[i]);
                        break;
                    }
                    if (IsHexChar(url[i + 1]))
                    {
                        // Two hex digits become one byte; for example "%41" adds 0x41, and i then
                        // moves past both digits.
                        bytes[byteCount++] = (byte)Convert.ToInt32(url.Substring(i, 2), 16);
                        if (byteCount == bytes.Length)
                        {
                            // flush is false here, so a character whose bytes straddle the
                            // 256-byte boundary is finished by the next call.
                            charCount = decoder.GetChars(bytes, 0, byteCount, chars, 0, false);
                            sb.Append(new string(chars, 0, charCount));
                            byteCount = 0;
                        }
                        i++;
                    }
                    else
                    {
                        // One hex digit followed by a non-hex char, as in "%4z", is kept as "%4",
                        // and 'z' is read on the next pass.
                        sb.Append("%" + url[i]);
                    }
                }
                else
                {
                    // Any plain character ends a run of escapes, so pending bytes are decoded
                    // before it is appended.
                    if (byteCount > 0)
                    {
                        charCount = decoder.GetChars(bytes, 0, byteCount, chars, 0, true);
                        sb.Append(new string(chars, 0, charCount));
                        byteCount = 0;
                    }
                    if (ch == '+')
                    {
                        sb.Append(' ');
                    }
                    else
                    {
                        sb.Append(url[i]);
                    }
                }
            }
            // Flushes bytes left when the string ends in an escape; for example "a%41" gives "aA".
            if (byteCount > 0)
            {
                charCount = decoder.GetChars(bytes, 0, byteCount, chars, 0, true);
                sb.Append(new string(chars, 0, charCount));
            }
            return sb.ToString();
        }
    }
}
