/*
 * xUnit tests for the shared form base class and the operation-log helper. One test translates a
 * sample form from a word mapping file and a Redis hash, and checks that FrmAutoList hides menu
 * items whose codes are not granted. Others check that an unreachable Redis raises a
 * RedisException, that Decrypt returns a known setting, and how AddtOperationLog compares two
 * tables row by row into change and deletion entries. The translation test needs a server
 * reachable through TestEnv.RedisConns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using FrmTemp;
using RedisOperation;
using Xunit;

namespace Tests
{
    public class FrmTempTests
    {
        /// <summary>
        /// A small form as the program's forms are: designer fields, a context menu with a separator and a status strip.
        /// </summary>
        class SampleForm : PublicFrmTemp
        {
            private Label lblName = new Label { Name = "lblName", Text = "名称" };
            /// <summary>
            /// lblPlain has no mapping entry, so the test can show that unmapped controls keep
            /// their text.
            /// </summary>
            private Label lblPlain = new Label { Name = "lblPlain", Text = "原文" };
            private Button btnOk = new Button { Name = "btnOk", Text = "确定" };
            private DataGridView dgv = new DataGridView { Name = "dgv" };
            private ContextMenuStrip cms = new ContextMenuStrip();
            /// <summary>
            /// The Tags are the authorization codes compared against FrmAutoList.
            /// </summary>
            private ToolStripMenuItem tsmAdd = new ToolStripMenuItem { Name = "tsmAdd", Text = "新增", Tag = "A01" };
            private ToolStripMenuItem tsmDel = new ToolStripMenuItem { Name = "tsmDel", Text = "删除", Tag = "A02" };
            private StatusStrip ss = new StatusStrip();
            private ToolStripStatusLabel tslState = new ToolStripStatusLabel { Name = "tslState", Text = "状态" };

            public SampleForm()
            {
                Name = "SampleForm";
                dgv.Columns.Add("colCode", "编号");
                cms.Items.AddRange(new ToolStripItem[] { tsmAdd, new ToolStripSeparator(), tsmDel });
                ss.Items.Add(tslState);
                Controls.AddRange(new Control[] { lblName, lblPlain, btnOk, dgv, ss });
            }

            public string Texts()
            {
                // Joins the texts in a fixed order, form title first, so one string comparison
                // checks every translation.
                return string.Join("|", Text, lblName.Text, lblPlain.Text, btnOk.Text, dgv.Columns[0].HeaderText, tsmAdd.Text, tslState.Text);
            }

            public bool DelAvailable { get { return tsmDel.Available; } }
            public bool AddAvailable { get { return tsmAdd.Available; } }
        }

        [Fact]
        public void SetFormLanguageTranslatesFromRedisThroughTheMapping()
        {
            // A fresh folder for each run keeps this mapping file from colliding with files from
            // other runs.
            string dir = Path.Combine(Path.GetTempPath(), "frmtemp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "MultiLanguageXML"));
            // Entries are grouped under the form's Name SampleForm; the form itself is mapped by
            // that same name as ControlName, and colCode is a grid column rather than a control.
            File.WriteAllText(Path.Combine(dir, "MultiLanguageXML", "FormWordLanguageMapping.xml"),
                "<Root><Form Name=\"SampleForm\">" +
                "<Control ControlName=\"SampleForm\" WordCode=\"T001\"/><Control ControlName=\"lblName\" WordCode=\"T002\"/>" +
                "<Control ControlName=\"btnOk\" WordCode=\"T003\"/><Control ControlName=\"colCode\" WordCode=\"T004\"/>" +
                "<Control ControlName=\"tsmAdd\" WordCode=\"T005\"/><Control ControlName=\"tslState\" WordCode=\"T006\"/>" +
                "</Form></Root>");
            using (SampleForm form = new SampleForm())
            {
                RedisDatabaseEx db15 = form.GetRedisDB15(form.CreateRedisServer(TestEnv.RedisConns, "127.0.0.1"));
                // The hash key TESTLANG is the language passed to SetFormLanguage; the C# escapes
                // leave a literal backslash-r backslash-n in Redis, not a line break.
                db15.RedisDatabase.HashSet("TESTLANG", new[] {
                    new StackExchange.Redis.HashEntry("T001", "Sample"), new StackExchange.Redis.HashEntry("T002", "Name\\r\\nof"),
                    new StackExchange.Redis.HashEntry("T003", "OK"), new StackExchange.Redis.HashEntry("T004", "Code"),
                    new StackExchange.Redis.HashEntry("T005", "Add"), new StackExchange.Redis.HashEntry("T006", "State") });

                List<WordLangMappingModel> mapping = form.LoadFormWordMapping(dir);
                // Only A01 is granted, so the item tagged A02 is expected to become unavailable.
                form.FrmAutoList = new List<string> { "A01" };
                form.SetFormLanguage(form, "TESTLANG", mapping, db15);

                // The unmapped label keeps its text; the stored \r\n becomes a line break.
                Assert.Equal("Sample|Name\r\nof|原文|OK|Code|Add|State", form.Texts());
                Assert.True(form.AddAvailable);
                Assert.False(form.DelAvailable);
            }
        }

        /// <summary>
        /// Port 1 with connectTimeout=1000 makes the connection fail within about a second;
        /// ThrowsAny also accepts subclasses such as RedisConnectionException.
        /// </summary>
        [Fact]
        public void CreateRedisServerRaisesARedisExceptionWhenRedisIsDown()
        {
            // The forms' load tells 'Redis服务连接异常' by this exception type.
            Assert.ThrowsAny<StackExchange.Redis.RedisException>(() => new PublicFrmTemp().CreateRedisServer("127.0.0.1:1,connectTimeout=1000", "127.0.0.1"));
        }

        /// <summary>
        /// Checks Decrypt against a fixed key and cipher text whose expected plain text is a
        /// host:port setting.
        /// </summary>
        [Fact]
        public void DecryptTurnsTheSettingBackIntoItsText()
        {
            Assert.Equal("127.0.0.1:6379", new PublicFrmTemp().Decrypt("DECRYPT_KEY_PLACEHOLDER", "q+M7VUxWYigh/QoY6JxX1g=="));
        }

        /// <summary>
        /// Builds a table whose three string columns match the grid's column names, one row per
        /// array.
        /// </summary>
        static DataTable Table(params object[][] rows)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Code");
            dt.Columns.Add("Name");
            dt.Columns.Add("Price");
            foreach (object[] row in rows)
                dt.Rows.Add(row);
            return dt;
        }

        [Fact]
        public void AddtOperationLogReportsChangedAndDeletedRows()
        {
            DataGridView dgv = new DataGridView();
            dgv.Columns.Add("Code", "编号");
            dgv.Columns.Add("Name", "名称");
            dgv.Columns.Add("Price", "价格");
            dgv.Columns["Code"].ReadOnly = true;
            // Only Name is mapped, to W0001 under form frmGoods, so Price is reported under its
            // header 价格.
            var mapping = new List<WordLangMappingModel> { new WordLangMappingModel { FormName = "frmGoods", ControlName = "Name", WordCode = "W0001" } };
            AddOperationLog log = new AddOperationLog("alice", new Form { Name = "frmGoods" }, mapping);
            var entries = new List<Tuple<OperationLogModel, List<OperationLogModel>>>();
            // The field list is copied when recorded, so the assertions see it as it was when the
            // event was raised.
            log.AddOpLogs += (list, op) => entries.Add(Tuple.Create(op, new List<OperationLogModel>(list)));

            // The first table holds the old values and the second the new, matched on the key
            // column Code: row 1 changes Name and Price, row 2 empties Price, row 3 is unchanged
            // and row 4 moves Price by one cent.
            log.AddtOperationLog(
                Table(new object[] { "1", "pen", "2.50" }, new object[] { "2", "ink", "3" }, new object[] { "3", "cap", "1" }, new object[] { "4", "nib", "1.24" }),
                Table(new object[] { "1", "pencil", "3" }, new object[] { "2", "ink", "" }, new object[] { "3", "cap", "1" }, new object[] { "4", "nib", "1.25" }),
                dgv, "M001", "Code");

            // A row with no change still raises its W1231 entry, with no fields.
            Assert.Equal(4, entries.Count);
            OperationLogModel op1 = entries[0].Item1;
            Assert.Equal(new[] { "W1231", "alice", "M001", "1" }, new[] { op1.OperatingType, op1.Operator, op1.OperatingForm, op1.OperatingObject });
            // The object's column first, then each changed editable field, named by its word code or
            // header; numbers show as numbers and an empty value as 0.
            Assert.Equal(new[] { "Code::1", "W0001:pen:pencil", "价格:2.5:3" }, Fields(entries[0].Item2));
            Assert.Equal(new[] { "Code::2", "价格:3:0" }, Fields(entries[1].Item2));
            Assert.Empty(entries[2].Item2);
            // 1.24 against 1.25 still counts as a change, so the numeric comparison does not round
            // to whole units.
            Assert.Equal(new[] { "Code::4", "价格:1.24:1.25" }, Fields(entries[3].Item2));

            entries.Clear();
            // Key 9' exists only in the first table and contains a single quote; it is expected
            // back unchanged in a W1230 entry whose single field has an empty name and old value
            // and the key as its new value.
            log.AddtOperationLog(Table(new object[] { "1", "pen", "2" }, new object[] { "9'", "ink", "1" }), Table(new object[] { "1", "pen", "2" }), dgv, "M001", "Code");
            Assert.Equal("W1230", entries[1].Item1.OperatingType);
            Assert.Equal("9'", entries[1].Item1.OperatingObject);
            Assert.Equal(new[] { "::9'" }, Fields(entries[1].Item2));
        }

        /// <summary>
        /// Flattens each field to Field:OldValve:NewValue so that whole lists compare as arrays of
        /// strings.
        /// </summary>
        static List<string> Fields(List<OperationLogModel> list)
        {
            return list.ConvertAll(f => f.Field + ":" + f.OldValve + ":" + f.NewValue);
        }

        [Fact]
        public void AddOperationLogsRaisesOneEntry()
        {
            AddOperationLog log = new AddOperationLog("bob", new Form(), null);
            OperationLogModel seen = null;
            int fields = -1;
            log.AddOpLogs += (list, op) => { seen = op; fields = list.Count; };
            // AddOperationLogs is expected to raise one event carrying the given form, type and
            // object, with a field list of the same length as the one passed in.
            log.AddOperationLogs("M050", "W1229", "db1", new List<OperationLogModel> { new OperationLogModel { Field = "f" } });
            Assert.Equal(new[] { "bob", "M050", "W1229", "db1" }, new[] { seen.Operator, seen.OperatingForm, seen.OperatingType, seen.OperatingObject });
            Assert.Equal(1, fields);
        }
    }
}
