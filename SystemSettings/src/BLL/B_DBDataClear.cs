/*
 * Runs backup, date-based row deletion, shrinking and restore on SQL Server through DB, one
 * database name at a time, with the server set by whatever DB.DBIP holds at call time. Each public
 * action hands a per-database lambda to ForEach, which logs each failure and goes on to the next
 * name, so a false result can still mean partial success. Server-wide statements go to master,
 * while row deletion connects to each target database itself.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using FilesOperation;
using SystemSettings.dbHelper;

namespace SystemSettings.BLL
{
    /// <summary>
    /// 单机数据库的查询、备份、清理、收缩与还原
    /// </summary>
    public class B_DBDataClear
    {
        /// <summary>
        /// 用户数据库及其数据文件（DBName, FileName）
        /// </summary>
        public DataTable GetSysDataBase()
        {
            // database_id above 4 leaves out the system databases, and type 0 keeps only data
            // files, so a database with several data files yields several rows.
            return DB.Query("master", "SELECT d.name AS DBName, f.physical_name AS FileName FROM sys.databases d " +
                "JOIN sys.master_files f ON f.database_id = d.database_id WHERE d.database_id > 4 AND f.type = 0 ORDER BY d.name");
        }

        /// <summary>
        /// 备份到 dir（以分隔符结尾）下的 数据库名_时间.bak
        /// </summary>
        public bool DBBackup(ArrayList DataBaseNameList, string dir)
        {
            // dir is joined to the name with no separator added; the timestamp has one-second
            // resolution, so two backups of one database within the same second get the same file
            // name.
            return ForEach(DataBaseNameList, name => DB.Execute("master", "BACKUP DATABASE @name TO DISK = @file",
                new SqlParameter("@name", name), new SqlParameter("@file", dir + name + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".bak")));
        }

        /// <summary>
        /// 删除每个表中第一个日期列早于 months 个月前的数据
        /// </summary>
        public bool DBDataClear(ArrayList DataBaseNameList, int months)
        {
            // The cutoff is taken once, so every database and table is cleared against the same
            // moment; months = 0 deletes everything dated before now.
            DateTime date = DateTime.Now.AddMonths(-months);
            return ForEach(DataBaseNameList, name =>
            {
                DataTable columns = DB.Query(name, "SELECT TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS " +
                    "WHERE DATA_TYPE IN ('date', 'datetime', 'datetime2', 'smalldatetime') ORDER BY TABLE_SCHEMA, TABLE_NAME, ORDINAL_POSITION");
                // Rows come sorted by schema, table and column position, so the first row of each
                // table is its leftmost date column; later rows of that table are skipped, and
                // only that one column decides what is deleted.
                string table = null;
                foreach (DataRow row in columns.Rows)
                {
                    string next = Quote(row["TABLE_SCHEMA"]) + "." + Quote(row["TABLE_NAME"]);
                    if (next == table)
                        continue;
                    table = next;
                    DB.Execute(name, "DELETE FROM " + table + " WHERE " + Quote(row["COLUMN_NAME"]) + " < @date", new SqlParameter("@date", date));
                }
            });
        }

        /// <summary>
        /// 收缩数据库文件
        /// </summary>
        public bool DBFileClear(ArrayList DataBaseNameList)
        {
            return ForEach(DataBaseNameList, name => DB.Execute("master", "DBCC SHRINKDATABASE (@name)", new SqlParameter("@name", name)));
        }

        /// <summary>
        /// 从备份文件还原数据库
        /// </summary>
        public bool DBRestore(string name, string file)
        {
            return ForEach(new ArrayList { name }, db => DB.Execute("master", "RESTORE DATABASE @name FROM DISK = @file WITH REPLACE",
                new SqlParameter("@name", db), new SqlParameter("@file", file)));
        }

        private static string Quote(object name)
        {
            // Wraps the name in brackets and doubles any closing bracket, so a]b becomes [a]]b].
            return "[" + name.ToString().Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 对每个数据库执行，出错的记入日志；全部成功才返回 true
        /// </summary>
        private static bool ForEach(ArrayList DataBaseNameList, Action<string> action)
        {
            bool isSuc = true;
            foreach (string name in DataBaseNameList)
            {
                try
                {
                    action(name);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.ALL);
                    isSuc = false;
                }
            }
            return isSuc;
        }
    }
}
