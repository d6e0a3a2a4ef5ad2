/*
 * Reads an XElement attribute by name and converts its text, returning null only when the
 * attribute is absent; values that are present but unparsable throw.
 */
using System;
using System.Xml.Linq;

namespace Dortatia
{
    public static class XmlExtensions
    {
        /// <summary>
        /// 获取特性对应的整型值
        /// </summary>
        public static int? GetAttributeIntValue(this XElement target, string xAttributeName)
        {
            XAttribute attribute = target.Attribute(xAttributeName);
            if (attribute == null)
                return null;
            // Convert.ToInt32 parses with the current culture. An empty or non-numeric value
            // throws FormatException, and one outside the int range throws OverflowException.
            return Convert.ToInt32(attribute.Value);
        }

        /// <summary>
        /// 获取特性对应的浮点型值
        /// </summary>
        public static float? GetAttributeFloatValue(this XElement target, string xAttributeName)
        {
            XAttribute attribute = target.Attribute(xAttributeName);
            if (attribute == null)
                return null;
            // Parsed with the current culture, so "1.5" is read as 15 where '.' is the group
            // separator, and an empty value throws FormatException.
            return Convert.ToSingle(attribute.Value);
        }

        /// <summary>
        /// 获取特性对应的时间值
        /// </summary>
        public static DateTime? GetAttributeDateTimeValue(this XElement target, string xAttributeName)
        {
            XAttribute attribute = target.Attribute(xAttributeName);
            if (attribute == null)
                return null;
            // Also parsed with the current culture, so date order depends on the machine; an
            // unparsable value throws FormatException.
            return Convert.ToDateTime(attribute.Value);
        }

        /// <summary>
        /// 获取特性对应的字符串值
        /// </summary>
        public static string GetAttributeValue(this XElement target, string xAttributeName)
        {
            XAttribute attribute = target.Attribute(xAttributeName);
            if (attribute == null)
                return null;
            return attribute.Value;
        }
    }
}
