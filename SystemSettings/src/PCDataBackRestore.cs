/*
 * Lets the user pick databases on a local SQL Server instance and back them up to a folder, or
 * restore one from a .bak file. dgvDataBaseBind fills the grid and also points the static DB.DBIP
 * at the server typed in txtDBIP. The buttons pass the checked names through GetLocalDataBaseList
 * to B_DBDataClear inside RunWaiting, which then reports success or failure. The server box stays
 * read-only until a right click, and a double click locks it again and reloads the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using ComponentParts;
using SystemSettings.BLL;

namespace SystemSettings
{
    /// <summary>
    /// 编码           ：UTF-8
    /// 功能描述       ：单机数据备份还原
    /// </summary>
    [Export(typeof(IFormManageCompose)), ExportMetadata("name", "M045")]
    public partial class PCDataBackRestore : FrmTemp
    {
        public PCDataBackRestore()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF uses this constructor when composing the form, so the host must export both named
        /// dictionaries.
        /// </summary>
        [ImportingConstructor]
        public PCDataBackRestore([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser)
        {
            InitializeComponent();
            _systemConfig = systemConfig;
            _loginUser = loginUser;
        }

        //数据库操作初始化
        B_DBDataClear bm = new B_DBDataClear();

        private void PCDataBackRestore_Load(object sender, EventArgs e)
        {
            LoadForm(dgvDataBaseBind);
        }

        private void txtDBIP_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                txtDBIP.ReadOnly = false;
        }

        private void txtDBIP_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Only a box that was unlocked triggers a reload, so double clicks on the locked
                // box do nothing.
                if (!txtDBIP.ReadOnly)
                {
                    txtDBIP.ReadOnly = true;
                    dgvDataBaseBind();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //备份勾选的数据库到备份目录
        private void btnBackup_Click(object sender, EventArgs e)
        {
            try
            {
                // Backup accepts any number of checked databases; restore below passes true to
                // require exactly one.
                ArrayList DataBaseNameList = GetLocalDataBaseList("W0897", "请选择待备份数据库", false);
                if (DataBaseNameList == null)
                    return;
                string dir = GetFilePath(txtBackupPath.Text.Trim());
                RunWaiting(() => bm.DBBackup(DataBaseNameList, dir));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //从备份文件还原勾选的数据库
        private void btnRestore_Click(object sender, EventArgs e)
        {
            try
            {
                ArrayList DataBaseNameList = GetLocalDataBaseList("W0898", "请选择一个待还原数据库", true);
                if (DataBaseNameList == null)
                    return;
                string file;
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Filter = "*.bak|*.bak";
                    if (dlg.ShowDialog() != DialogResult.OK)
                        return;
                    file = dlg.FileName;
                }
                // Confirmation comes after the file is chosen; cancelling either dialog returns
                // before anything runs.
                string msg = GetFrmMappingCtrlName("W0899", "数据库还原将覆盖现有数据，是否确定还原?");
                if (MessageBox.Show(msg, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
                RunWaiting(() => bm.DBRestore(DataBaseNameList[0].ToString(), file));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 本机服务上勾选的数据库；非本机或勾选不符时提示并返回 null
        /// </summary>
        private ArrayList GetLocalDataBaseList(string wordCode, string text, bool onlyOne)
        {
            // The server name is checked first, so with a remote server no selection message
            // appears.
            if (!isLocalSer(txtDBIP.Text.Trim()))
            {
                MessageBox.Show(string.Format(GetFrmMappingCtrlName("W0815", "{0},非本地服务名"), lblDBIP.Text));
                return null;
            }
            ArrayList list = GetDataBaseBackupList(dgvDataBase);
            // An empty selection fails in both modes; more than one checked database fails only
            // when onlyOne is set.
            if (list.Count == 0 || (onlyOne && list.Count > 1))
            {
                MessageBox.Show(GetFrmMappingCtrlName(wordCode, text));
                return null;
            }
            return list;
        }

        /// <summary>
        /// 在等待框中执行（后台线程，不可操作控件），然后提示结果
        /// </summary>
        private void RunWaiting(Func<bool> work)
        {
            // isSuc starts true and is replaced through the closure by the result of work.
            bool isSuc = true;
            frmWaitingBox waitingBox = new frmWaitingBox((obj, args) =>
            {
                isSuc = work();
            });
            MessageBox.Show(isSuc ? GetFrmMappingCtrlName("M025", "执行成功") : GetFrmMappingCtrlName("W0172", "执行失败"));
        }

        //查询数据库列表
        private void dgvDataBaseBind()
        {
            if (string.IsNullOrWhiteSpace(txtDBIP.Text.Trim()))
                return;

            // DB.DBIP is static, so this choice redirects every later DB call, including those
            // made by B_DBDataClear.
            dbHelper.DB.DBIP = txtDBIP.Text.Trim();
            // With column generation off, only the designer columns bound to DBName and FileName
            // show the query result.
            dgvDataBase.AutoGenerateColumns = false;
            dgvDataBase.DataSource = bm.GetSysDataBase();
        }
    }
}
