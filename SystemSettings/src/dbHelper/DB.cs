/*
 * Opens SQL Server connections from Mtd.ConnString, with the server replaced by DBIP and the
 * catalog by the database each call names, and runs either a query into a DataTable or a
 * parameterized command.
 */
using System.Data;
using System.Data.SqlClient;
using SystemSettings.Common;

namespace SystemSettings.dbHelper
{
    /// <summary>
    /// 数据库访问：Mtd.ConnString 的服务名换成 DBIP
    /// </summary>
    public class DB
    {
        /// <summary>
        /// 数据库服务名
        /// </summary>
        public static string DBIP;

        private static SqlConnection Connection(string database)
        {
            // Only DataSource and InitialCatalog change, so credentials and other options come
            // from Mtd.ConnString, which must already be set.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(Mtd.ConnString);
            builder.DataSource = DBIP;
            builder.InitialCatalog = database;
            return new SqlConnection(builder.ConnectionString);
        }

        public static DataTable Query(string database, string sql)
        {
            DataTable dt = new DataTable();
            using (SqlDataAdapter da = new SqlDataAdapter(sql, Connection(database)))
            {
                da.Fill(dt);
            }
            return dt;
        }

        public static int Execute(string database, string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = Connection(database))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                // Zero lets a command run with no time limit, which long backups, restores and
                // shrinks need.
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
