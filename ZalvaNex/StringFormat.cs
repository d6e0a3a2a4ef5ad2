/*
 * String helpers of two kinds. Whole-string checks test text against a character set or an e-mail
 * shape. Conversions round-trip text through hex byte strings, Base64 and a URL-safe Base64
 * variant, each pair taking the same encoding, UTF-8 by default. ReplaceLinkForHtml wraps links
 * found in text in HTML anchors that point either at the link or at a transfer address carrying it
 * as URL-safe Base64. ReplaceBlackWord replaces listed words and links to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ZalvaNex
{
    /// <summary>
    /// 字符串扩展方法
    /// </summary>
    public static  class StringFormat
    {
        /// <summary>
        /// 规则化文件夹路径方式
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns>返回  path\  格式数据,默认认为path为文件夹,文件夹会自动过滤掉最后面的所有\</returns>
        public static string GetFolderPath(string path)
        {
            // Null, empty or whitespace-only input throws; otherwise trailing backslashes collapse
            // to one, e.g. "C:\data\\" and "C:\data" both give "C:\data\".
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new Exception("path为空");
            }
            return  path.TrimEnd('\\') + "\\";
        }


        /// <summary>
        /// 验证是否是中文
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool MatchZh(string str)
        {
            // Each character is tested alone against the CJK ideograph range U+4E00 to U+9FA5, so
            // any punctuation, digit or space fails the whole string. An empty string returns true
            // because the loop never runs, and null throws.
            foreach (char c in str)
            {
                Regex regex = new Regex(@"^[\u4e00-\u9fa5]$");
                if (!regex.IsMatch(c.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 验证是否是数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool MatchNumber(string str)
        {
            // The test runs one character at a time, so the + only ever sees one character; only
            // ASCII 0 to 9 pass, and an empty string returns true.
            Regex regex = new Regex(@"^[0-9]+$");
            foreach (char c in str)
            {
                if (!regex.IsMatch(c.ToString()))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 验证是否是数字和英文数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool MatchNumberOrLetter(string str)
        {
            // Same per-character test, with ASCII letters added; an empty string returns true.
            Regex regex = new Regex(@"^[A-Za-z0-9]+$");
            foreach (char c in str)
            {
                if (!regex.IsMatch(c.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 验证是否是数字、英文、"_"符号
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool MatchCommonReg(string str)
        {
            // As above with the underscore added, e.g. "user_01" passes and "user-01" fails.
            Regex regex = new Regex(@"^[A-Za-z0-9_]+$");
            foreach (char c in str)
            {
                if (!regex.IsMatch(c.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 验证是否是邮件
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool MatchEmail(string str)
        {
            return Regex.IsMatch(str, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
        }

        /// <summary>
        /// 字符串字面值转换Byte类型String
        /// </summary>
        /// <param name="source">字符串源</param>
        /// <returns>字符串Byte的String类型</returns>
        public static string GetByteString(this string source, Encoding encode = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            // BitConverter writes each byte as two uppercase hex digits joined by hyphens, e.g.
            // "AB" in UTF-8 gives "41-42".
            return BitConverter.ToString(encoding.GetBytes(source));
        }
        /// <summary>
        /// 字符串Byte的String类型转换为字符串字面值
        /// </summary>
        /// <param name="byteString">字符串Byte</param> 
        /// <returns>字符串字面值</returns>
        public static string GetByteStringSource(this string byteString, Encoding encode = null)
        {
            // Reverses GetByteString: the text is split on hyphens, empty pieces are dropped, each
            // piece is read as a hex byte and the bytes are decoded, e.g. "41-42" gives "AB". A
            // piece that isn't hex throws FormatException and one above FF throws
            // OverflowException. Decoding with a different encoding from the one used to encode
            // gives different text.
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            //转化成byte数组
            byte[] array = byteString.Split(new char[1] { '-' }, StringSplitOptions.RemoveEmptyEntries)
                                                           .Select(x => Convert.ToByte(x, 16))
                                                           .ToArray();
            //返回转化后的真实值
            return encoding.GetString(array);
        }
        /// <summary>
        /// 字符串字面值转换Base64String
        /// </summary>
        /// <param name="source">字符串字面值</param>
        /// <returns>Base64String值</returns>
        public static string GetBase64String(this string source, Encoding encode = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            return Convert.ToBase64String(encoding.GetBytes(source));
        }
        /// <summary>
        /// 字符串Base64String转换为字符串字面值
        /// </summary>
        /// <param name="base64String">BaseString值</param>
        /// <returns>字符串字面值</returns>
        public static string GetBase64StringSource(this string base64String, Encoding encode = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            // Text that isn't valid Base64 makes Convert throw FormatException.
            byte[] byteSource = Convert.FromBase64String(base64String);
            return encoding.GetString(byteSource);
        }
        /// <summary>
        /// 字符串字面值转换为Url安全的Base64String（不带补全符号）
        /// </summary>
        /// <param name="source">字符串字面值</param>
        /// <returns>Url安全的base64值</returns>
        public static string GetUrlBase64String(this string source, Encoding encode = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            // Only + and / are swapped for - and _; any trailing = padding stays in the result.
            return Convert.ToBase64String(encoding.GetBytes(source)).Replace('+', '-').Replace('/', '_');
        }
        /// <summary>
        /// 字符串安全的Url Base64String（不带补全符号）转换为字符串字面值
        /// </summary>
        /// <param name="base64String">安全的Url BaseString值</param>
        /// <returns>字符串字面值</returns>
        public static string GetUrlBase64StringSource(this string base64String, Encoding encode = null)
        {
            Encoding encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            // Swaps - and _ back before decoding, so the input still needs its = padding for
            // Convert to accept it; GetUrlBase64String keeps that padding.
            return encoding.GetString(Convert.FromBase64String(base64String.Replace('-', '+').Replace('_', '/')));
        }
        /// <summary>
        /// 设置链接，替换http://...格式的链接为Html的自动<a>格式化
        /// </summary>
        /// <param name="sourceString">源</param>
        /// <param name="target">链接类型</param>
        /// <returns>替换后的结果</returns>
        public static string ReplaceLinkForHtml(this string sourceString, string target)
        {
            string urlPattern = @"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?";
            string handledString = sourceString;

            int indexPosition = 0;
            while (indexPosition != -1)
            {
                // Links are handled from last to first. Each scanned run is cut from sourceString
                // so the next LastIndexOf finds an earlier one. Edits to handledString only touch
                // text after every position still to visit, so those positions stay valid.
                indexPosition = sourceString.LastIndexOf("http");
                if (indexPosition != -1)
                {
                    int i;
                    for (i = indexPosition; i < sourceString.Length; i++)
                    {
                        if (!Regex.IsMatch(sourceString[i].ToString(), @"[\w-:./?%&=]"))
                        {
                            break;
                        }
                    }
                    string url = sourceString.Substring(indexPosition, i - indexPosition);
                    // The run is cut from the scan copy whether or not it is a link, so text like
                    // "httpd" is passed over and the loop still moves backward to earlier runs.
                    sourceString = sourceString.Remove(indexPosition, i - indexPosition);
                    if (Regex.IsMatch(url, urlPattern, RegexOptions.IgnoreCase))
                    {
                        handledString = handledString.Remove(indexPosition, i - indexPosition);
                        // The run becomes an anchor whose href and visible text are both the run
                        // and whose target attribute is the given target.
                        handledString = handledString.Insert(indexPosition, "<a href=\"" + url + "\" target=\"" + target + "\">" + url + "</a>");
                    }
                }
            }
            return handledString;
        }
        /// <summary>
        /// 设置链接，替换http://...格式的链接为Html的自动<a>格式化
        /// </summary>
        /// <param name="sourceString">源</param>
        /// <param name="target">链接类型</param>
        /// <returns>替换后的结果</returns>
        public static string ReplaceLinkForHtml(this string sourceString, string target, string transferUrl, string idValue = null, string idKey = "k", string uriKey = "u")
        {
            // Uses the same backward scan as the other overload; only the href differs.
            string urlPattern = @"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?";
            string handledString = sourceString;

            int indexPosition = 0;
            while (indexPosition != -1)
            {
                indexPosition = sourceString.LastIndexOf("http");
                if (indexPosition != -1)
                {
                    int i;
                    for (i = indexPosition; i < sourceString.Length; i++)
                    {
                        if (!Regex.IsMatch(sourceString[i].ToString(), @"[\w-:./?%&=]"))
                        {
                            break;
                        }
                    }
                    string url = sourceString.Substring(indexPosition, i - indexPosition);
                    sourceString = sourceString.Remove(indexPosition, i - indexPosition);

                    if (Regex.IsMatch(url, urlPattern, RegexOptions.IgnoreCase))
                    {
                        // The href is transferUrl plus a query: idKey=idValue& is added only when
                        // idValue is not blank, then uriKey with the link as URL-safe Base64. For
                        // example, transferUrl "/go" and idValue "7" give "/go?k=7&u=" followed by
                        // the encoded link.
                        string handledUrl = transferUrl + "?";

                        if (!string.IsNullOrWhiteSpace(idValue))
                        {
                            handledUrl += idKey + "=" + idValue + "&";
                        }
                        handledUrl += uriKey + "=" + url.GetUrlBase64String();
                        handledString = handledString.Remove(indexPosition, i - indexPosition);
                        // The visible text stays the original link; only the href goes through the
                        // transfer address.
                        handledString = handledString.Insert(indexPosition, "<a href=\"" + handledUrl + "\" target=\"" + target + "\">" + url + "</a>");
                    }
                }
            }
            return handledString;
        }
        /// <summary>
        /// 设置替换关键字，黑名单
        /// </summary>
        /// <param name="sourceString">字符串源</param>
        /// <param name="blackList">黑名单</param>
        /// <param name="replacement">替换为</param>
        /// <returns></returns>
        public static string ReplaceBlackWord(this string sourceString, List<string> blackList, string replacement = "")
        {
            // A null list returns the text unchanged.
            if (blackList == null)
            {
                return sourceString;
            }

            foreach (string black in blackList)
            {
                string blackReplacement = replacement;
                // The comparison ignores case. When the replacement is the listed word itself,
                // e.g. "bad" for "BAD", an empty string is used instead, so the word is removed
                // rather than kept.
                if (replacement != null && replacement.ToLower() == black.ToLower())
                {
                    blackReplacement = "";
                }
                string urlPattern = @"http://" + Regex.Escape(black) + "(/[\\w- ./?%&=]*)?";
                sourceString = Regex.Replace(sourceString, urlPattern, blackReplacement, RegexOptions.IgnoreCase);
                // Every remaining occurrence is replaced without regard to case, including inside
                // longer words.
                sourceString = Regex.Replace(sourceString, Regex.Escape(black), blackReplacement, RegexOptions.IgnoreCase);
            }
            return sourceString;
        }
    }
}
