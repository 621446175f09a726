/*
 * Base form for the settings windows, holding the configuration and user dictionaries that derived
 * forms receive and the helpers they call. LoadForm is meant to run from a derived Load handler:
 * it pushes settings into Mtd and sets up Redis and the word mapping once. It then translates the
 * form and runs the derived form's binding. The other helpers translate messages with a fallback,
 * test for a local server name, collect ticked grid rows and prepare backup folders.
 */
using FilesOperation;
using FrmTemp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SystemSettings.Common;

namespace SystemSettings
{
    public class FrmTemp : PublicFrmTemp
    {
        /// <summary>
        /// Replaced in derived constructors; when left empty, LoadForm keeps the values already in
        /// Mtd.
        /// </summary>
        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> _loginUser = new Dictionary<string, string>();

        private System.ComponentModel.IContainer components = null;

        public FrmTemp()
        {
            InitializeComponent();
            // Subscribed in the base constructor, so AfterLoad runs before Load handlers that
            // derived forms attach later.
            this.Load += new System.EventHandler(this.AfterLoad);
        }

        protected override void WndProc(ref Message m)
        {
            //屏蔽鼠标双击标题改变窗体大小
            if (m.Msg == 0x0112)
            {
                // 0x0112 is WM_SYSCOMMAND; for the matching command value, WParam is zeroed before
                // base handling.
                int val = (int)m.WParam;
                if (val == 0xF122)
                    m.WParam = IntPtr.Zero;
            }

            base.WndProc(ref m);
        }

        protected void AfterLoad(object sender, EventArgs e)
        {
            this.StartPosition = FormStartPosition.CenterParent;
            this.AutoSize = false;
            this.AutoScroll = false;
            this.MaximizeBox = false;
        }

        /// <summary>
        /// 根据控件名获取对应语言映射的值
        /// </summary>
        /// <param name="ctrlName"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        protected string GetFrmMappingCtrlName(string ctrlName, string msg)
        {
            // Falls back to the given text when no mapping is loaded, when no entry matches the
            // name ignoring case, or when the word lookup returns empty; e.g. W0895 with no
            // mapping returns the default text passed in.
            if (Mtd.listWordLangMapping.Count <= 0)
                return msg;

            var wordCode = Mtd.listWordLangMapping.Where(w => w.ControlName.ToLower() == ctrlName.ToLower()).Select(s => s.WordCode).FirstOrDefault();

            if (string.IsNullOrEmpty(wordCode))
                return msg;

            return string.IsNullOrEmpty(Mtd.GetWordByCode(wordCode)) ? msg : Mtd.GetWordByCode(wordCode);
        }

        /// <summary>
        /// Order matters. Settings go into Mtd first, and Redis must be ready before
        /// SetFormLanguage; bind fills the form after translation.
        /// </summary>
        protected void LoadForm(Action bind)
        {
            try
            {
                // When the dictionary is non-empty, all five keys must exist; a missing one throws
                // KeyNotFoundException, which the general handler logs and shows.
                if (_systemConfig.Count > 0)
                {
                    Mtd.ConnString = _systemConfig["connstring"];
                    Mtd.DBIP = _systemConfig["DBIP"];
                    Mtd.Language = _systemConfig["Language"];
                    Mtd.RedisConns = _systemConfig["RedisConns"];
                    Mtd.RedisIP = _systemConfig["RedisIP"];
                }
                // Without a Redis connection the method returns before translating or calling
                // bind.
                if (string.IsNullOrEmpty(Mtd.RedisConns))
                {
                    MessageBox.Show("获取不到Redis连接地址，无法进行Redis连接");
                    return;
                }

                // The server, database handle and word mapping are created only when not yet set,
                // so later forms reuse them.
                if (Mtd.rdServer == null)
                    Mtd.rdServer = CreateRedisServer(Mtd.RedisConns, Mtd.RedisIP);

                if (Mtd.rhdb15 == null)
                {
                    Mtd.rhdb15 = GetRedisDB15(Mtd.rdServer);
                }

                if (Mtd.listWordLangMapping.Count <= 0)
                    Mtd.listWordLangMapping = LoadFormWordMapping(Mtd.AssemblyDirectory);

                SetFormLanguage(this, Mtd.Language, Mtd.listWordLangMapping, Mtd.rhdb15);
                bind();
            }
            catch (StackExchange.Redis.RedisException)
            {
                MessageBox.Show("Redis服务连接异常");
                // Setting DialogResult closes a form shown with ShowDialog.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ALL);
                MessageBox.Show(ex.Message);
            }
        }

        //判断查询数据库IP是否本机
        protected bool isLocalSer(string DBIP)
        {
            bool isLocalMachine = false;
            try
            {
                if (DBIP.Contains("127.0.0.1")) { isLocalMachine = true; }
                else isLocalMachine = false;
            }
            catch
            {
                throw;
            }

            return isLocalMachine;
        }

        //获取待备份的数据库列表
        protected ArrayList GetDataBaseBackupList(DataGridView dgv)
        {
            try
            {
                ArrayList list = new ArrayList();
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    // Rows never ticked have a null value and are skipped; otherwise the value's
                    // text, True or False, is parsed, and the returned list holds DBName texts in
                    // grid order and may be empty.
                    if (row.Cells["chkChoose"].Value != null && Convert.ToBoolean(row.Cells["chkChoose"].Value.ToString()))
                    {
                        list.Add(row.Cells["DBName"].Value.ToString());
                    }
                }
                return list;
            }
            catch
            {
                throw;
            }
        }

        //获取对应操作系统下的路径
        protected string GetFilePath(string filePath)
        {
            string str = filePath;
            try
            {
                // The folder is created before the separator is added; e.g. D:\Program
                // Files\DataAndDebugBackup comes back with a trailing backslash on Windows.
                if (!System.IO.Directory.Exists(str))
                    System.IO.Directory.CreateDirectory(str);

                if (str[str.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                    str = str + System.IO.Path.DirectorySeparatorChar;
            }
            catch
            {
                throw;
            }
            return str;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "FrmTemp";
        }
    }
}
