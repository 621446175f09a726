/*
 * Opens one StackExchange.Redis connection from a configuration string and hands out wrappers over
 * its databases; RedisDatabaseEx only carries the IDatabase, which callers then use directly.
 */
using StackExchange.Redis;

namespace RedisOperation
{
    /// <summary>
    /// redis服务连接
    /// </summary>
    public class RedisServer
    {
        private ConnectionMultiplexer connection;

        /// <summary>
        /// 连接字符串中没有服务地址时，连接 redisIP:port
        /// </summary>
        public RedisServer(string redisConns, string redisIP, int port)
        {
            ConfigurationOptions options = ConfigurationOptions.Parse(redisConns);
            // A string with options but no host, such as password=x, gets redisIP:port as its only
            // endpoint; a string that names a host keeps it and ignores both arguments.
            if (options.EndPoints.Count == 0)
                options.EndPoints.Add(redisIP, port);
            connection = ConnectionMultiplexer.Connect(options);
        }

        public RedisDatabaseEx GetDataBase(int db)
        {
            return new RedisDatabaseEx(connection.GetDatabase(db));
        }
    }

    /// <summary>
    /// redis数据库
    /// </summary>
    public class RedisDatabaseEx
    {
        public RedisDatabaseEx(IDatabase redisDatabase)
        {
            RedisDatabase = redisDatabase;
        }

        public IDatabase RedisDatabase { get; private set; }
    }
}
