/*
 * Implements a write-to-temp-then-swap scheme for text files, plus readers that recover from an
 * interrupted swap. SaveSafeFileForString writes the whole content to path plus TempSuffix,
 * deletes the original, then moves the temp file into place. Each reader first checks for the
 * target file; if it is missing but the temp file exists, the temp file is moved in as the
 * recovered copy. A file that fails to load is deleted and null is returned, so a later read sees
 * it as missing.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Xml;

namespace Dortatia
{
    /// <summary>
    /// 文件系统
    /// </summary>
    public class FileSystem
    {
        static FileSystem()
        {
            // Default suffix. Changing it between a save and a read stops recovery from finding
            // the temp file.
            TempSuffix = ".tmp";
        }
        /// <summary>
        /// 设置临时文件后缀名
        /// </summary>
        public static string TempSuffix { get; set; }
        /// <summary>
        /// 根据路径建立文件夹
        /// </summary>
        public static void CreateFileFolder(string path)
        {
            // Only backslash separators are recognized; a path without one is left alone.
            int index = path.LastIndexOf("\\");
            if (index == -1) return;
            // Trims the path to its folder part, e.g. "D:\data\a.xml" becomes "D:\data\". A path
            // already ending in a backslash is used whole.
            if (index != (path.Length - 1))
                path = path.Substring(0, index + 1);
            if (Directory.Exists(path))
                return;
            Directory.CreateDirectory(path);
        }
        /// <summary>
        /// 保存可靠的文件
        /// </summary>
        public static void SaveSafeFileForString(string data, string path, Encoding encode = null)
        {
            // The folder must exist before the temp file is opened in it.
            CreateFileFolder(path);
            string temp = path + TempSuffix;
            // Overwrites any stale temp file, and uses UTF-8 when no encoding is given.
            using (var sw = new StreamWriter(temp, false, encode == null ? Encoding.UTF8 : encode))
            {
                sw.Write(data);
            }
            //临时文件写完后才删除原文件
            File.Delete(path);
            // File.Delete does not fail on a missing file. The move runs only once the original is
            // gone, since File.Move here does not overwrite an existing file.
            if (!File.Exists(path))
            {
                File.Move(temp, path);
            }
        }
        /// <summary>
        /// 读取XML文档
        /// </summary>
        public static XmlDocument ReadXmlDocumentWithSafe(string path, Encoding encode = null)
        {
            if (!File.Exists(path))
            {
                string tempPath = path + TempSuffix;
                if (File.Exists(tempPath))
                {
                    // A missing target with a surviving temp file means a save stopped between the
                    // delete and the move, so the temp copy is promoted.
                    File.Move(tempPath, path);
                }
                else
                {
                    return null;
                }
            }
            try
            {
                XmlDocument xDoc = new XmlDocument();
                // No external resources such as DTDs or entities are fetched while loading.
                xDoc.XmlResolver = null;
                xDoc.Load(path);
                return xDoc;
            }
            catch
            {
                // A document that cannot be parsed is removed, so the caller gets null now and the
                // file is treated as missing on the next read.
                File.Delete(path);
                return null;
            }
        }
        /// <summary>
        /// 读取XElement
        /// </summary>
        public static XElement ReadXElementWithSafe(string path, Encoding encode = null)
        {
            if (!File.Exists(path))
            {
                string tempPath = path + TempSuffix;
                if (File.Exists(tempPath))
                {
                    File.Move(tempPath, path);
                }
                else
                {
                    return null;
                }
            }
            try
            {
                // Same recovery and delete-on-failure as ReadXmlDocumentWithSafe, but parsing with
                // XElement.
                return XElement.Load(path);
            }
            catch
            {
                File.Delete(path);
                return null;
            }
        }
        /// <summary>
        /// 读取安全读取文本
        /// </summary>
        public static string ReadStringWithSafe(string path, Encoding encode = null)
        {
            if (!File.Exists(path))
            {
                string temp = path + TempSuffix;
                if (File.Exists(temp))
                {
                    File.Move(temp, path);
                }
                else
                {
                    return null;
                }
            }
            try
            {
                // UTF-8 is the default encoding. A read failure deletes the file, just like a
                // parse failure in the XML readers.
                using (StreamReader sr = new StreamReader(path, encode == null ? Encoding.UTF8 : encode))
                {
                    return sr.ReadToEnd();
                }
            }
            catch
            {
                File.Delete(path);
                return null;
            }
        }
    }
}
