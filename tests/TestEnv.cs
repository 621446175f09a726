using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Where the test command's own Redis and SQL Server stand-in listen.
    /// </summary>
    static class TestEnv
    {
        public static string RedisConns
        {
            get { return "127.0.0.1:" + (Environment.GetEnvironmentVariable("REDIS_PORT") ?? "6379"); }
        }

        /// <summary>
        /// The stand-in's data folder.
        /// </summary>
        public static string SqlData
        {
            get { return Environment.GetEnvironmentVariable("SQL_DATA"); }
        }

        /// <summary>
        /// The settings as the launcher hands them to a form, in English.
        /// </summary>
        public static Dictionary<string, string> SystemConfig()
        {
            return new Dictionary<string, string> {
                { "connstring", @"Data Source=127.0.0.1\SQLEXPRESS;Initial Catalog=master;User ID=sa;Password=sa" },
                { "DBIP", @"127.0.0.1\SQLEXPRESS" }, { "Language", "EN" }, { "RedisConns", RedisConns }, { "RedisIP", "127.0.0.1" } };
        }

        /// <summary>
        /// A form's designer field or private method, as its event handlers reach them.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)Member(owner.GetType(), name, t => t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)).GetValue(owner);
        }

        public static T Call<T>(object owner, string name, params object[] args)
        {
            return (T)Member(owner.GetType(), name, t => t.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)).Invoke(owner, args);
        }

        static TMember Member<TMember>(Type type, string name, Func<Type, TMember> find) where TMember : class
        {
            for (; type != null; type = type.BaseType)
                if (find(type) != null)
                    return find(type);
            throw new MissingMemberException(name);
        }
    }
}
