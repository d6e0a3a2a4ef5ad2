/*
 * Helpers for System.Xml that build a new document with a declaration and an empty root element,
 * and list the element nodes under a node, either its direct children or an XPath selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Dortatia
{
    public static class XmlDocumentHelper
    {
        /// <summary>
        /// 创建XMLDocument
        /// </summary>
        public static XmlDocument CreateXmlDocument(string rootName)
        {
            XmlDocument resultDocument = new XmlDocument();
            // The declaration is appended before the root, because it has to come first in the
            // document.
            resultDocument.AppendChild(resultDocument.CreateNode(XmlNodeType.XmlDeclaration, "", ""));
            resultDocument.AppendChild(resultDocument.CreateElement(rootName));
            return resultDocument;
        }

        /// <summary>
        /// 根据xPath获取节点子节点列表
        /// </summary>
        public static List<XmlElement> GetXmlElementList(XmlNode node, string xPath)
        {
            XmlNodeList nodeList = null;
            // A null or empty xPath means the direct children; any other value is evaluated
            // relative to node.
            if (string.IsNullOrEmpty(xPath))
            {
                nodeList = node.ChildNodes;
            }
            else
            {
                nodeList = node.SelectNodes(xPath);
            }

            List<XmlElement> resultList = new List<XmlElement>(nodeList.Count);
            foreach (XmlNode item in nodeList)
            {
                // Text, comment and other non-element nodes are skipped, so the list can hold
                // fewer items than the capacity taken from nodeList.Count.
                if (item is XmlElement)
                    resultList.Add((XmlElement)item);
            }
            return resultList;
        }
    }
}
