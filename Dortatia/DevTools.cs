/*
 * Appends time-stamped messages to log files, by default in the application base folder. All
 * writers are serialized through one lock shared by the whole app domain.
 */
using System;
using System.IO;


namespace Dortatia
{
    /// <summary>
    /// 开发辅助工具
    /// </summary>
    public static class DevTools
    {
        static DevTools()
        {
            // Set once when the type loads and can be reassigned later. It is joined to the file
            // name without adding a separator, so it needs to end with one.
            DefaultNoteFolderPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
        }
        public static string DefaultNoteFolderPath { get; set; }
        /// <summary>
        /// 写入记录
        /// </summary>
        /// <param name="mes">消息</param>
        public static void WriteNote(string mes, string noteName = "Note.log", string folderPath = null)
        {
            // Locking on the current AppDomain makes every WriteNote call in the domain wait for
            // the others, so entries from different threads do not interleave.
            lock (AppDomain.CurrentDomain)
            {
                string path = null;
                if (folderPath == null)
                {
                    // Plain concatenation: a folder of "C:\logs\" with the default name gives
                    // "C:\logs\Note.log".
                    path = DefaultNoteFolderPath + noteName;
                }
                else
                {
                    path = folderPath + noteName;
                }
                StreamWriter sw = null;
                try
                {

                    // Opens the file in append mode and creates it if needed. An exception here
                    // propagates after the finally block closes the writer.
                    sw = new StreamWriter(path, true);
                    // Each entry is a timestamp to ten-thousandths of a second, the message, a
                    // divider line and two blank lines.
                    sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffff"));
                    sw.WriteLine(mes);
                    sw.WriteLine("***********************************************");
                    sw.WriteLine("");
                    sw.WriteLine("");
                }
                finally
                {
                    if (sw != null)
                        sw.Close();
                }
            }
        }
    }
}
