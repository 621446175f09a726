/*
 * Exercises the system-settings forms end to end against live databases and the backup folder,
 * driving each form as its event handlers would by reaching designer fields and private methods
 * through TestEnv.Field and TestEnv.Call. Row effects are measured by deleting rows and counting
 * them, and backups are checked by counting files, so the tests change shared state and depend on
 * the non-parallel run set for the assembly. The last test composes both settings forms through
 * MEF and checks that each form receives the host's dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ComponentParts;
using SystemSettings;
using SystemSettings.BLL;
using SystemSettings.dbHelper;
using Xunit;

namespace Tests
{
    public class SystemSettingsTests
    {
        /// <summary>
        /// Reads the DBName cell of every row in display order; a row whose cell value is null
        /// throws here.
        /// </summary>
        static List<string> Names(DataGridView dgv)
        {
            return dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["DBName"].Value.ToString()).ToList();
        }

        /// <summary>
        /// First throws if no row has this name, so a misspelt database fails the test instead of
        /// silently ticking nothing.
        /// </summary>
        static void Tick(DataGridView dgv, string name)
        {
            dgv.Rows.Cast<DataGridViewRow>().First(r => r.Cells["DBName"].Value.ToString() == name).Cells["chkChoose"].Value = true;
        }

        /// <summary>
        /// Rows of a table older than the date, counted by deleting them.
        /// </summary>
        static int DeleteOlder(string db, string table, string column, DateTime date)
        {
            // Because the counted rows are removed, calling again with the same cutoff counts
            // zero; table and column are spliced into brackets, while only the date is a
            // parameter.
            return DB.Execute(db, "DELETE FROM [dbo].[" + table + "] WHERE [" + column + "] < @date", new SqlParameter("@date", date));
        }

        static string[] Backups(string db)
        {
            // The backup folder is looked for under SqlData, with the drive written as a plain
            // folder named D.
            string dir = Path.Combine(TestEnv.SqlData, "D", "Program Files", "DataAndDebugBackup");
            // A missing folder yields an empty array, so Assert.Single fails cleanly instead of
            // throwing.
            return Directory.Exists(dir) ? Directory.GetFiles(dir, db + "_*.bak") : new string[0];
        }

        [Fact]
        public void LauncherShowsOnlyTheGrantedMenusWithTheDecryptedSettings()
        {
            // signin.txt grants to the launcher's component, BaseData, alone.
            Environment.SetEnvironmentVariable("SIGNIN_GRANT", "M050");
            Environment.SetEnvironmentVariable("SIGNIN_USERNAME", "alice");
            try
            {
                using (Form1 form = new Form1())
                {
                    form.Show();
                    Assert.False(TestEnv.Field<ToolStripMenuItem>(form, "toolStripMenuItem1").Available);
                    Assert.True(TestEnv.Field<ToolStripMenuItem>(form, "toolStripMenuItem2").Available);
                    // Only prefixes are compared, so the rest of each decrypted value is not
                    // pinned.
                    Assert.StartsWith(@"Data Source=127.0.0.1\SQLEXPRESS;", form._systemConfig["connstring"]);
                    Assert.StartsWith("127.0.0.1:6379", form._systemConfig["RedisConns"]);
                    Assert.Equal("alice", form._loginUser["UserName"]);
                }
            }
            finally
            {
                // Cleared in finally so a failed assertion cannot leave the grant visible to later
                // tests.
                Environment.SetEnvironmentVariable("SIGNIN_GRANT", null);
                Environment.SetEnvironmentVariable("SIGNIN_USERNAME", null);
            }
        }

        [Fact]
        public void DataClearBacksUpAndRemovesOnlyRowsOlderThanTheMonths()
        {
            using (DBDataClear form = new DBDataClear(TestEnv.SystemConfig(), new Dictionary<string, string>()))
            {
                form.Show();
                Assert.Equal("Local Data Clear", form.Text);
                DataGridView dgv = TestEnv.Field<DataGridView>(form, "dgvClearDataBase");
                Assert.Equal(new[] { "HRDB", "SalesDB", "StockDB" }, Names(dgv));

                TestEnv.Field<ComboBox>(form, "cmbClearDate").SelectedValue = "06";
                Assert.Equal("(data older than 06 months will be cleared)", TestEnv.Field<Label>(form, "lblDate").Text);

                Tick(dgv, "SalesDB");
                // Only ticked rows come back, which is why SalesDB was ticked first.
                ArrayList list = TestEnv.Call<ArrayList>(form, "GetDataBaseBackupList", dgv);
                Assert.Equal(new object[] { "SalesDB" }, list.ToArray());
                Assert.False(TestEnv.Call<bool>(form, "isLocalSer", "10.0.0.5\\SQLEXPRESS"));

                // Sets the private month count directly so DataBaseClear uses the same six-month
                // window as the cutoff below.
                typeof(DBDataClear).GetField("ClearMonth", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(form, 6);
                Assert.True(TestEnv.Call<bool>(form, "DataBaseClear", list));
            }
            // Exactly one file shows DataBaseClear backed up the database once before clearing.
            Assert.Single(Backups("SalesDB"));
            DateTime cutoff = DateTime.Now.AddMonths(-6);
            // Zero rows older than six months proves the clear removed them all.
            Assert.Equal(0, DeleteOlder("SalesDB", "Orders", "OrderDate", cutoff));
            // A cutoff of five months ago still finds rows, so rows between five and six months
            // old survived the clear; this call deletes them.
            Assert.True(DeleteOlder("SalesDB", "Orders", "OrderDate", cutoff.AddMonths(1)) > 0);
            // The waiting box hands on what the waited work threw.
            Assert.Throws<InvalidOperationException>(() => new frmWaitingBox((o, a) => { throw new InvalidOperationException(); }));
        }

        [Fact]
        public void BackupRestoreBringsADatabaseBackToItsBackedUpState()
        {
            using (PCDataBackRestore form = new PCDataBackRestore(TestEnv.SystemConfig(), new Dictionary<string, string>()))
            {
                form.Show();
                Assert.Equal("Local Data Backup and Restore", form.Text);
                Tick(TestEnv.Field<DataGridView>(form, "dgvDataBase"), "StockDB");
                ArrayList list = TestEnv.Call<ArrayList>(form, "GetLocalDataBaseList", "W0898", "", true);
                // The result is concatenated directly with a file name below, so it must end with
                // a separator.
                string dir = TestEnv.Call<string>(form, "GetFilePath", TestEnv.Field<TextBox>(form, "txtBackupPath").Text);
                B_DBDataClear bm = TestEnv.Field<B_DBDataClear>(form, "bm");
                Assert.True(bm.DBBackup(list, dir));

                // Removes every movement row dated before now and keeps the count for comparison
                // after the restore.
                int rows = DeleteOlder("StockDB", "StockMove", "MoveDate", DateTime.Now);
                Assert.True(rows > 0);
                Assert.True(bm.DBRestore("StockDB", dir + Path.GetFileName(Backups("StockDB").Single())));
                // Deleting the same range again finds the same count only if the restore brought
                // every removed row back.
                Assert.Equal(rows, DeleteOlder("StockDB", "StockMove", "MoveDate", DateTime.Now));
            }
        }

        [Fact]
        public void EachStepReportsFailureWhenAnyDatabaseFailsButGoesOnWithTheRest()
        {
            B_DBDataClear bm = new B_DBDataClear();
            // One unknown database makes the whole call false, yet HRDB is still backed up.
            Assert.False(bm.DBBackup(new ArrayList { "NoSuchDB", "HRDB" }, @"D:\Program Files\DataAndDebugBackup\"));
            // Single holds only while no earlier step has left an HRDB backup in the folder.
            Assert.Single(Backups("HRDB"));
            Assert.False(bm.DBRestore("HRDB", @"D:\missing.bak"));
            Assert.False(bm.DBFileClear(new ArrayList { "NoSuchDB" }));
        }

        [Fact]
        public void HostComposesBothFormsWithItsOwnDictionaries()
        {
            CompositionContainer container = new CompositionContainer(new AssemblyCatalog(typeof(DBDataClear).Assembly));
            Dictionary<string, string> systemConfig = TestEnv.SystemConfig(), loginUser = new Dictionary<string, string> { { "UserName", "host" } };
            container.ComposeExportedValue("SystemConfig", systemConfig);
            container.ComposeExportedValue("LoginUser", loginUser);
            // Forms are keyed by their export metadata name, the same codes the launcher grants.
            var forms = container.GetExports<IFormManageCompose, IDictionary<string, object>>().ToDictionary(e => (string)e.Metadata["name"], e => (SystemSettings.FrmTemp)e.Value);

            Assert.IsType<DBDataClear>(forms["M050"]);
            Assert.IsType<PCDataBackRestore>(forms["M045"]);
            foreach (SystemSettings.FrmTemp form in forms.Values)
            {
                // Same, not Equal: each form must hold the host's own dictionary instance, not a
                // copy.
                Assert.Same(systemConfig, form._systemConfig);
                Assert.Same(loginUser, form._loginUser);
                form.Dispose();
            }
        }
    }
}
