/*
 * Holds process-wide settings and the shared Redis handles as static fields, which callers must
 * assign before GetWordByCode or anything else reading them runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FrmTemp;
using RedisOperation;

namespace SystemSettings.Common
{
    /// <summary>
    /// 组件的公共设置与方法
    /// </summary>
    public static class Mtd
    {
        public static string ConnString;
        public static string DBIP;
        public static string Language;
        public static string RedisConns;
        public static string RedisIP;
        public static RedisServer rdServer;
        public static RedisDatabaseEx rhdb15;
        public static List<WordLangMappingModel> listWordLangMapping = new List<WordLangMappingModel>();

        /// <summary>
        /// 当前程序的路径
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// 单词编码在当前语种下的文本
        /// </summary>
        public static string GetWordByCode(string code)
        {
            // Language names the Redis hash and code is the field within it; a missing field
            // converts to null.
            return rhdb15.RedisDatabase.HashGet(Language, code);
        }

        public static string Decrypt(string key, string text)
        {
            // A throwaway form is created for each call and disposed once Decrypt returns.
            using (PublicFrmTemp frm = new PublicFrmTemp())
            {
                return frm.Decrypt(key, text);
            }
        }
    }
}
