/*
 * Attribute readers for XElement: each looks up the named attribute and returns null when it is
 * absent. Otherwise it returns the attribute's text, converted for the typed variants.
 */
using System;
using System.Xml.XPath;
using System.Xml.Linq;

namespace ZalvaNex
{
    public static class XmlExtensions
    {
        public static int? GetAttributeIntValue(this XElement target, string xAttributeName)
        {
            XAttribute attribute = target.Attribute(xAttributeName);
            if (attribute == null)
            {
                return null;
            }
            // Convert uses the current culture. Text that doesn't parse, e.g. "abc", throws
            // FormatException rather than returning null, and too large a number throws
            // OverflowException.
            return Convert.ToInt32(attribute.Value);
        }

        public static float? GetAttributeFloatValue(this XElement target, string xAttributeName)
        {
            XAttribute attribute = target.Attribute(xAttributeName);
            if (attribute == null)
            {
                return null;
            }
            // The decimal and group separators follow the current culture.
            return Convert.ToSingle(attribute.Value);
        }

        public static DateTime? GetAttributeDateTimeValue(this XElement target, string xAttributeName)
        {
            XAttribute attribute = target.Attribute(xAttributeName);
            if (attribute == null)
            {
                return null;
            }
            // The accepted date formats also follow the current culture, and unparsable text
            // throws FormatException.
            return Convert.ToDateTime(attribute.Value);
        }

        public static string GetAttributeValue(this XElement target, string xAttributeName)
        {
            XAttribute attribute = target.Attribute(xAttributeName);
            if (attribute == null)
            {
                return null;
            }
            return attribute.Value;
        }
    }
}
