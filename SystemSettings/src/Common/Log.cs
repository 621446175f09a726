/*
 * Appends the time, the log type and the exception text to ErrorLog.txt in the application base
 * directory through one shared instance; the lock keeps concurrent writers from interleaving.
 */
using System;
using System.IO;

namespace FilesOperation
{
    /// <summary>
    /// 错误日志，写在程序目录下的 ErrorLog.txt
    /// </summary>
    public class Log
    {
        public enum LogType { ALL }

        private static readonly Log ins = new Log();

        public static Log GetIns()
        {
            return ins;
        }

        public void WriteErrorLog(Exception ex, LogType type)
        {
            lock (this)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ErrorLog.txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + type + "] " + ex + Environment.NewLine);
            }
        }
    }
}
