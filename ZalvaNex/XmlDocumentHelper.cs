using System.Collections.Generic;
using System.Xml;

namespace ZalvaNex
{
   public static class XmlDocumentHelper
   {
        /// <summary>
        /// 创建一个带固定头的Xmldocument
        /// </summary>
        /// <param name="rootName"></param>
        /// <returns></returns>
        public static XmlDocument CreateXmlDocument(string rootName)
        {
            // The declaration is appended before the root because XmlDocument only accepts it as
            // the first node.
            XmlDocument xmlDoc = new XmlDocument();
            //创建类型声明节点
            xmlDoc.AppendChild(xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, "", ""));
            //创建根节点
            xmlDoc.AppendChild(xmlDoc.CreateElement(rootName));
            return xmlDoc;
        } 

        public static List<XmlElement> GetXmlElementList(XmlNode node, string xPath)
        {
            XmlNodeList list = null;
            if (string.IsNullOrEmpty(xPath))
            {
                list = node.ChildNodes;
            }
            else
            {
                list = node.SelectNodes(xPath);
            }
            // Only element nodes are listed; text and comment nodes are passed over. An empty xPath
            // takes the direct children.
            List<XmlElement> elements = new List<XmlElement>(list.Count);
            foreach (XmlNode item in list)
            {
                if (item is XmlElement)
                    elements.Add((XmlElement)item);
            }
            return elements;
        }

   }
}
