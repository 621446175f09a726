/*
 * Lets a user pick databases on a local server instance, choose an age in months, and then back up
 * and clear them. On load, the base LoadForm sets up configuration, Redis and translations before
 * this form fills its month list and database grid. The clear button checks that the server text
 * names the local machine, collects the ticked rows and asks for confirmation. It then runs
 * backup, table clearing and file clearing inside a modal waiting box. The chosen month count
 * travels to DataBaseClear through the ClearMonth field, and the result comes back through a
 * captured flag.
 */
using FilesOperation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ComponentParts;
using SystemSettings.Common;
using SystemSettings.BLL;
using SystemSettings.dbHelper;

namespace SystemSettings
{
    /// <summary>
    /// 编码           ：UTF-8
    /// 功能描述       ：单机数据清理
    /// </summary>
    [Export(typeof(IFormManageCompose)), ExportMetadata("name", "M050")]
    public partial class DBDataClear : FrmTemp
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBDataClear()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Used by MEF and by Form1; the two dictionaries are stored in the FrmTemp fields so
        /// LoadForm can read connection, Redis and language settings from them.
        /// </summary>
        [ImportingConstructor]
        public DBDataClear([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser)
        {
            InitializeComponent();
            _systemConfig = systemConfig;
            _loginUser = loginUser;
        }

        //数据库操作初始化
        B_DBDataClear bm = new B_DBDataClear();
        //要查询的备份数据库
        private DataRow[] dr;
        //数据库文件路径
        private string DBFilePath = string.Empty;
        //输出信息
        private string msg = string.Empty;
        //清理月份
        private int ClearMonth = 0;
        //Lable原始信息
        private string lblClearDateText = string.Empty;

        /// <summary>
        /// lblDate's text is saved after translation but before ClearDateBind, because that
        /// binding raises SelectedIndexChanged.
        /// </summary>
        private void DBDataClear_Load(object sender, EventArgs e)
        {
            // The lambda runs only if LoadForm finished its Redis and language setup without an
            // exception or an early return.
            LoadForm(() =>
            {
                //赋值Lable原始信息
                lblClearDateText = lblDate.Text;
                //绑定清理月份下拉框
                ClearDateBind();
                //绑定数据库列表
                dgvClearDataBaseBind();
            });
        }

        private void txtClearDBIP_MouseDown(object sender, MouseEventArgs e)
        {
            // Right-click unlocks the server name box for editing; a later double-click locks it
            // again and reloads the grid from the new server.
            if (e.Button == MouseButtons.Right)
            {
                txtClearDBIP.ReadOnly = false;
            }
        }

        private void txtClearDBIP_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (!txtClearDBIP.ReadOnly)
                {
                    txtClearDBIP.ReadOnly = true;
                    //绑定数据库列表
                    dgvClearDataBaseBind();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //选择界面显示的数据库路径
        private void dgvClearDataBase_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Header cells report an index of -1 and are ignored.
                if (e.RowIndex == -1 || e.ColumnIndex == -1)
                    return;

                // Only clicks in the check box column record a path, and only the directory part
                // of the row's file name is kept, e.g. D:\Data\A.mdf gives D:\Data; a name with no
                // backslash makes Substring throw, and the message is shown.
                if (e.ColumnIndex == 0)
                {
                    DBFilePath = dgvClearDataBase.Rows[e.RowIndex].Cells["DBFileName"].Value.ToString();
                    DBFilePath = DBFilePath.Substring(0, DBFilePath.LastIndexOf("\\"));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //清理月份下拉选择
        private void cmbClearDate_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Skips the update when no value is selected.
                if (cmbClearDate.SelectedValue == null)
                    return;

                // Fills {0} in the label text saved at load, so choosing 24 shows the label with
                // 24 in that spot.
                lblDate.Text = string.Format(lblClearDateText, cmbClearDate.SelectedValue.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //单机数据清理执行操作
        private void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                msg = string.Empty;
                //判断数据库IP是否本机
                if (!isLocalSer(txtClearDBIP.Text.Trim()))
                {
                    msg = GetFrmMappingCtrlName("W0815","{0},非本地服务名");
                    msg = string.Format(msg, lblClearDBIP.Text);
                    MessageBox.Show(msg);
                    return;
                }
                //获取选择要备份的数据库列表
                ArrayList DataBaseNameList = GetDataBaseBackupList(dgvClearDataBase);
                // Stops when no row's check box is ticked.
                if (DataBaseNameList.Count == 0)
                {
                    msg = GetFrmMappingCtrlName("W0895","请选择待清理数据库"); //请选择待清理数据库
                    MessageBox.Show(msg);
                    return;
                }
                msg = GetFrmMappingCtrlName("W0896","数据库清理操作不可逆，是否确定清理?"); //数据库清理操作不可逆，是否确定清理?
                if (MessageBox.Show(msg, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                // Kept in a field because DataBaseClear passes it on; e.g. "06" becomes 6.
                ClearMonth = Convert.ToInt32(cmbClearDate.SelectedValue.ToString());

                bool isDataSuc = true;
                // Constructing the waiting box runs the lambda on a thread-pool thread and returns
                // only after it has finished, so isDataSuc already holds the outcome when the next
                // line runs.
                frmWaitingBox waitingBox = new frmWaitingBox((obj, args) =>
                {
                    isDataSuc = DataBaseClear(DataBaseNameList);
                });

                // DataBaseClear turns its own exceptions into false, so only success or failure is
                // reported here; the error text goes to the log.
                if (isDataSuc)
                {
                    msg = GetFrmMappingCtrlName("M025","执行成功"); //执行成功
                    MessageBox.Show(msg);
                }
                else
                {
                    msg = GetFrmMappingCtrlName("W0172","执行失败"); //执行失败
                    MessageBox.Show(msg);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region 用户自定义方法
        /// <summary>
        /// 绑定清理月份下拉框
        /// </summary>
        public void ClearDateBind()
        {
            try
            {
                DataTable dt = new DataTable();
                // The column is string-typed so values keep their two-digit form and match the
                // string "12" set as SelectedValue below.
                dt.Columns.Add("ClearDate", typeof(String));

                // Resulting order in the list: 36, 24, then 12 down to 01.
                DataRow dr_1 = dt.NewRow();
                dr_1["ClearDate"] = "36";
                dt.Rows.Add(dr_1);

                dr_1 = dt.NewRow();
                dr_1["ClearDate"] = "24";
                dt.Rows.Add(dr_1);

                //12  ~     01
                for (int i = 12; i >= 1; i--)
                {
                    dr_1 = dt.NewRow();
                    // Months below 10 get a leading zero, e.g. 6 becomes "06".
                    if (i < 10)
                        dr_1["ClearDate"] = "0" + i.ToString();
                    else
                        dr_1["ClearDate"] = i.ToString();

                    dt.Rows.Add(dr_1);
                }
                cmbClearDate.DataSource = dt;
                cmbClearDate.ValueMember = "ClearDate";
                cmbClearDate.DisplayMember = "ClearDate";

                //默认清理12个月之前的数据
                cmbClearDate.SelectedValue = "12";
            }
            catch
            {
                throw;
            }
        }
        //查询数据库列表
        private void dgvClearDataBaseBind()
        {
            try
            {
                // With an empty server name the grid keeps whatever it showed before.
                if (string.IsNullOrWhiteSpace(txtClearDBIP.Text.Trim()))
                    return;

                // DB.DBIP is assigned before GetSysDataBase is called, so the server name from the
                // box is in place for that call.
                DB.DBIP = txtClearDBIP.Text.Trim();

                DataTable dt = bm.GetSysDataBase();

                // Only the designer columns are shown: DBName and DBFileName bind to the DBName
                // and FileName columns of the result, and chkChoose is unbound, so ticks live only
                // in the grid.
                dgvClearDataBase.AutoGenerateColumns = false;
                dgvClearDataBase.DataSource = dt;
            }
            catch
            {
                throw;
            }
        }

        //数据库清理操作
        private bool DataBaseClear(ArrayList DataBaseNameList)
        {
            try
            {
                bool isbackFlag = false;
                bool isclearFlag = false;
                bool isCheckFileFlag = false;

                // An empty list skips all work, and the method returns false.
                if (DataBaseNameList.Count > 0)
                {
                    //固定备份地点：DataAndDebugBackup目录
                    string dir = "D:\\Program Files\\DataAndDebugBackup";
                    // GetFilePath creates the folder when absent and adds a trailing separator.
                    dir = GetFilePath(dir);

                    //执行数据库备份
                    isbackFlag = bm.DBBackup(DataBaseNameList, dir);

                    //备份成功执行数据库清理
                    if (isbackFlag)
                    {
                        //清理数据库表
                        isclearFlag = bm.DBDataClear(DataBaseNameList, ClearMonth);
                        //清理数据库文件
                        isCheckFileFlag = bm.DBFileClear(DataBaseNameList);
                    }
                }

                // File clearing runs even when table clearing reports false, and success needs all
                // three steps to report true.
                if (isbackFlag && isclearFlag && isCheckFileFlag)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The exception text lands in msg and the error log, while the caller only shows a
                // failure notice.
                msg = ex.Message;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ALL);

                return false;
            }
        }
        #endregion

    }
}
