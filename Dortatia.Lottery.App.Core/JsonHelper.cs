/*
 * Converts objects to and from JSON with DataContractJsonSerializer over UTF-8 bytes, and keeps
 * JSON text in .txt files under a Memory folder in the application's base directory. WriteString
 * replaces one named file, DeleteByName removes one, and ReadTexts or GetFolderText return the
 * text of every file in the folder in the order the file system lists them. ReadIds reads
 * Memory.txt on its own as raw bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Net.NetworkInformation;

namespace Dortatia.Lottery.App
{
    public class JsonHelper
    {
        /// <summary>
        /// 将一个对象序列化为 Json 字符串。
        /// </summary>
        public static string ObjectToJson(object obj)
        {
            // The serializer is built for the runtime type of obj, so obj must not be null and its
            // type must be serializable as a data contract.
            DataContractJsonSerializer ds = new DataContractJsonSerializer(obj.GetType());
            using (MemoryStream ms = new MemoryStream())
            {
                ds.WriteObject(ms, obj);

                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// 将 Json 字符串反序列化成一个对象。
        /// </summary>
        public static object JsonToObject(string jsonString, object obj)
        {
            // obj only supplies the target type and is not filled; a new instance is returned,
            // which the caller must cast.
            DataContractJsonSerializer ds = new DataContractJsonSerializer(obj.GetType());
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                return ds.ReadObject(ms);
            }
        }

        public static string FolderPath = AppDomain.CurrentDomain.BaseDirectory + "Memory";
        /// <summary>
        /// 根据文件名称删除文件
        /// </summary>
        /// <param name="name"></param>
        public static void DeleteByName(string name)
        {
            // Only regular files whose name equals name plus .txt exactly, with a case-sensitive
            // comparison, are deleted; subfolders fail the File.Exists check and are left alone.
            foreach (var item in Directory.GetFileSystemEntries(FolderPath))
            {
                if (File.Exists(item)
                  && Path.GetFileName(item).Equals(name + ".txt"))
                    File.Delete(item);
            }
        }
        /// <summary>
        /// 保存到文件中
        /// </summary>
        /// <param name="json"></param>
        /// <param name="name"></param>
        public static void WriteString(string json, string name)
        {
            // The folder is created first so that File.AppendText can create the file inside it.
            if (!Directory.Exists(FolderPath))
                Directory.CreateDirectory(FolderPath);

            string url = AppDomain.CurrentDomain.BaseDirectory + @"Memory\" + name + ".txt";
            // Deleting any old file first makes AppendText act as an overwrite, so the file holds
            // only this json afterwards.
            DeleteFileIfExists(url);
            using (StreamWriter sw = File.AppendText(url))
            {
                sw.Write(json);
                sw.Flush();
                sw.Close();
                sw.Dispose();
            }
        }
        /// <summary>
        /// 读取本地保存的文件内容
        /// </summary>
        /// <returns></returns>
        public static List<string> ReadTexts()
        {
            return GetFolderText(FolderPath);
        }
        /// <summary>
        /// 根据文件名后删除该文件
        /// </summary>
        /// <param name="name"></param>
        public static bool DeleteFileIfExists(string name)
        {
            // Returns true only when a file was found and deleted; a missing file is not treated
            // as an error.
            bool exists = false;
            if (File.Exists(name))      //是否存在
            {
                exists = true;
                File.Delete(name);
            }
            return exists;
        }
        /// <summary>
        /// 获取文本
        /// </summary>
        /// <returns></returns>
        public static List<string> GetFolderText(string dir)
        {
            List<string> texts = new List<string>();
            if (Directory.Exists(dir))
            {
                // Each regular file is read whole; a missing or empty folder gives an empty list,
                // not null.
                foreach (var item in Directory.GetFileSystemEntries(dir))
                {
                    if (File.Exists(item))
                    {
                        texts.Add(File.ReadAllText(item));
                    }
                }

            }
            return texts;
        }

        /// <summary>
        /// 读取本地记录
        /// </summary>
        /// <returns></returns>
        public static string ReadIds()
        {
            //创建文件流对象 fs
            try
            {
                byte[] bytes = new byte[1000];
                char[] reader = new char[1000];
                // FileMode.Open throws FileNotFoundException, an IOException, when the file is
                // missing, and the catch turns that into a null result.
                FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "Memory\\Memory.txt", FileMode.Open);
                fs.Seek(0, SeekOrigin.Begin);
                // Reads at most the first 1000 bytes and decodes them with the system default
                // encoding.
                int read = fs.Read(bytes, 0, 1000);//读取
                int count = Encoding.Default.GetDecoder().GetChars(bytes, 0, read, reader, 0);
                fs.Close();
                return new string(reader, 0, count);
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
