using System;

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
    }
}
