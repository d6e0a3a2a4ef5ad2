/*
 * Extension methods on strings for three jobs. They check whether text is made only of certain
 * characters or has a phone or e-mail shape. They convert text to and from hyphen-separated hex
 * bytes and to and from standard or URL-safe Base64. They also rewrite text for HTML, either by
 * wrapping http links in anchor tags or by removing blocked words. The character checks test one
 * char at a time, so an empty string passes them, while the phone and e-mail checks match the
 * whole string. The encoders default to UTF-8 when no encoding is given, and each decoder needs
 * the same encoding its encoder used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Dortatia
{
    public static class StringFormat
    {
        /// <summary>
        /// 判断是否是中文
        /// </summary>
        public static bool MatchZh(this string str)
        {
            // Each char must be a single code unit in U+4E00 to U+9FA5. Punctuation, digits,
            // spaces and both halves of a surrogate pair fail, and an empty string returns true.
            foreach (char c in str)
            {
                Regex reg = new Regex(@"^[\u4e00-\u9fa5]$"); //定义正则规则,此处为匹配中文
                if (!reg.IsMatch(c.ToString()))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 判断是否是数字
        /// </summary>
        public static bool MatchNumber(this string str)
        {
            // Checks char by char, so "0123" passes, "12a" fails at 'a' and "" returns true; only
            // ASCII 0 to 9 count, because the pattern uses an explicit range.
            Regex reg = new Regex(@"^[0-9]+$");
            foreach (char c in str)
            {
                if (!reg.IsMatch(c.ToString()))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 匹配数字或者字母
        /// </summary>
        public static bool MatchNumberOrLetter(this string str)
        {
            // Same per-char rule with ASCII letters added, so an underscore or any non-ASCII
            // letter fails.
            Regex reg = new Regex(@"^[A-Za-z0-9]+$");
            foreach (char c in str)
            {
                if (!reg.IsMatch(c.ToString()))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 匹配数字，大小写字母或下划线
        /// </summary>
        public static bool MatchCommonReg(this string str)
        {
            // Like the letter-or-digit check but '_' is also allowed, so "user_01" passes and
            // "user-01" fails.
            Regex reg = new Regex(@"^[A-Za-z0-9_]+$");
            foreach (char c in str)
            {
                if (!reg.IsMatch(c.ToString()))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 匹配电话
        /// </summary>
        public static bool MatchMobile(this string str)
        {
            // Anchored at both ends: exactly 11 characters, a '1' followed by ten digits. In .NET,
            // \d also accepts non-ASCII Unicode digits.
            string pattern = @"^1\d{10}$";
            return Regex.IsMatch(str, pattern);
        }

        /// <summary>
        /// 匹配邮箱地址
        /// </summary>
        public static bool MatchEmail(this string str)
        {
            string pattern = @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
            return Regex.IsMatch(str, pattern);
        }

        /// <summary>
        /// 获取默认UTF8格式byte数据十六进制结果
        /// </summary>
        public static string GetByteString(this string source, Encoding encode = null)
        {
            //默认UTF8字符集
            Encoding encoding = Encoding.UTF8;

            //设置指定字符集
            if (encode != null)
            {
                encoding = encode;
            }
            // BitConverter writes uppercase hex pairs joined by '-', so "AB" in UTF-8 gives
            // "41-42".
            return BitConverter.ToString(encoding.GetBytes(source));
        }

        /// <summary>
        /// 获取byteString对应的字符串
        /// </summary>
        public static string GetByteStringSource(this string byteString, Encoding encode = null)
        {
            //默认UTF8字符集
            Encoding encoding = Encoding.UTF8;

            //设置指定字符集
            if (encode != null)
            {
                encoding = encode;
            }

            //解析每个字节
            var bytes = byteString.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToByte(x, 16)).ToArray();

            // The bytes come from splitting on '-', dropping empty parts and parsing each part as
            // base 16. So "41-42" decodes to "AB", "4142" is one value too large for a byte and
            // throws, and "" gives "".
            return encoding.GetString(bytes);
        }

        /// <summary>
        /// 获取默认UTF8格式的Base64字符串
        /// </summary>
        public static string GetBase64String(this string source, Encoding encode = null)
        {
            //默认UTF8字符集
            Encoding encoding = Encoding.UTF8;

            //设置指定字符集
            if (encode != null)
            {
                encoding = encode;
            }
            // Standard Base64, with '+', '/' and '=' padding.
            return Convert.ToBase64String(encoding.GetBytes(source));
        }

        /// <summary>
        /// 获取base64String对应的字符串
        /// </summary>
        public static string GetBase64StringSource(this string base64String, Encoding encode = null)
        {
            //默认UTF8字符集
            Encoding encoding = Encoding.UTF8;

            //设置指定字符集
            if (encode != null)
            {
                encoding = encode;
            }
            // Throws FormatException for text that isn't valid Base64; the bytes are decoded with
            // the given encoding, which must match the one used to encode.
            return encoding.GetString(Convert.FromBase64String(base64String));
        }

        /// <summary>
        /// 获取默认UTF8格式Url规则的Base64字符串
        /// </summary>
        public static string GetUrlBase64String(this string source, Encoding encode = null)
        {
            //默认UTF8字符集
            Encoding encoding = Encoding.UTF8;

            //设置指定字符集
            if (encode != null)
            {
                encoding = encode;
            }

            // Only '+' and '/' are swapped, for '-' and '_', and '=' padding is kept, so a
            // standard result "+/8=" becomes "-_8=".
            return Convert.ToBase64String(encoding.GetBytes(source)).Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// 获取base64String对应的字符串
        /// </summary>
        public static string GetUrlBase64StringSource(this string base64String, Encoding encode = null)
        {
            //默认UTF8字符集
            Encoding encoding = Encoding.UTF8;

            //设置指定字符集
            if (encode != null)
            {
                encoding = encode;
            }
            // Reverses the swap before decoding; the padding must still be there, because
            // Convert.FromBase64String needs a length that is a multiple of four.
            return encoding.GetString(Convert.FromBase64String(base64String.Replace('-', '+').Replace('_', '/')));
        }

        /// <summary>
        /// 将字符串中的http链接用href链接替换
        /// </summary>
        public static string ReplaceLinkForHtml(this string sourceString, string target)
        {
            string regexStr = @"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?";
            // resultContent receives the anchors, while sourceString is a working copy that only
            // shrinks.
            string resultContent = sourceString;

            int index = 0;
            while (index != -1)
            {
                // Working from the last "http" backwards keeps positions stable. Every edit so far
                // lies at or after index, so index in the working copy is also where the same text
                // starts in resultContent.
                index = sourceString.LastIndexOf("http");
                if (index != -1)
                {
                    int i = index;
                    // Extends the run while each char is in the URL character class; a space, a
                    // quote or '<' ends it.
                    for (; i < sourceString.Length; i++)
                    {
                        if (Regex.IsMatch(sourceString[i].ToString(), @"[\w-:./?%&=]") == false)
                        {
                            break;
                        }
                    }
                    string link = sourceString.Substring(index, i - index);
                    // The run is always removed from the working copy, whether it matched or not,
                    // so each pass drops at least the four letters of "http" and the loop ends.
                    sourceString = sourceString.Remove(index, i - index);
                    // A run that holds no real link, such as a lone "http" word, stays unchanged
                    // in the result.
                    if (Regex.IsMatch(link, regexStr, RegexOptions.IgnoreCase))
                    {
                        resultContent = resultContent.Remove(index, i - index);
                        resultContent = resultContent.Insert(index, "<a href=\"" + link + "\" target=\"" + target + "\">" + link + "</a>");
                    }
                }
            }
            return resultContent;
        }

        /// <summary>
        /// 将字符串中的http链接用链接替换
        /// </summary>
        public static string ReplaceLinkForHtml(this string sourceString, string target, string transferUrl, string idValue = null, string idKey = "k", string uriKey = "u")
        {
            // Same scan and position rules as the overload above; only the href differs.
            string regexStr = @"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?";
            string resultContent = sourceString;

            int index = 0;
            while (index != -1)
            {
                index = sourceString.LastIndexOf("http");
                if (index != -1)
                {
                    int i = index;
                    for (; i < sourceString.Length; i++)
                    {
                        if (Regex.IsMatch(sourceString[i].ToString(), @"[\w-:./?%&=]") == false)
                        {
                            break;
                        }
                    }
                    string link = sourceString.Substring(index, i - index);
                    sourceString = sourceString.Remove(index, i - index);
                    if (Regex.IsMatch(link, regexStr, RegexOptions.IgnoreCase))
                    {
                        // Example: transferUrl "/go", idValue "7" and the default keys give
                        // "/go?k=7&u=" followed by the URL-safe Base64 of the link. A null or
                        // blank idValue drops the "k=7&" part.
                        string urlStr = transferUrl + "?";
                        if (!string.IsNullOrWhiteSpace(idValue))
                        {
                            urlStr += idKey + "=" + idValue + "&";
                        }
                        urlStr += uriKey + "=" + link.GetUrlBase64String();

                        resultContent = resultContent.Remove(index, i - index);
                        // The visible text is still the original link; only the href points
                        // through the transfer URL.
                        resultContent = resultContent.Insert(index, "<a href=\"" + urlStr + "\" target=\"" + target + "\">" + link + "</a>");
                    }
                }
            }
            return resultContent;
        }

        /// <summary>
        /// 屏蔽敏感字符
        /// </summary>
        public static string ReplaceBlackWord(this string sourceString, List<string> blackList, string replacement = "")
        {
            // A null list returns the text unchanged. The default empty replacement simply deletes
            // each match.
            if (blackList == null) return sourceString;
            foreach (string item in blackList)
            {
                string itemReplacement = replacement;
                // When the replacement equals the blocked word, ignoring case, nothing is inserted
                // instead, so the word can't survive as its own replacement.
                if (replacement != null && replacement.ToLower() == item.ToLower())
                {
                    itemReplacement = "";
                }
                string itemStr = @"http://" + Regex.Escape(item) + "(/[\\w- ./?%&=]*)?";
                sourceString = Regex.Replace(sourceString, itemStr, itemReplacement, RegexOptions.IgnoreCase);
                // The second pass replaces every other occurrence, ignoring case and also inside
                // longer words. Items run in list order, so a later item can match text that an
                // earlier replacement inserted.
                sourceString = Regex.Replace(sourceString, Regex.Escape(item), itemReplacement, RegexOptions.IgnoreCase);
            }
            return sourceString;
        }
    }
}
