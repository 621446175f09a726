/*
 * Host window that loads app settings, checks menu rights for the BaseData component, and opens
 * the backup-restore or data-clear form. Form1_Load fills the two dictionaries, which each menu
 * click passes to the form it opens modally.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using SystemSettings.Common;

namespace SystemSettings
{
    public partial class Form1 : Form
    {
        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> _loginUser = new Dictionary<string, string>();
        private List<string> roleList = new List<string>();
        private MenuAuth menu = new MenuAuth();

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                // Values of RedisConns and connstring go through Mtd.Decrypt, while all other
                // settings are copied as stored.
                foreach (string key in ConfigurationManager.AppSettings.AllKeys)
                {
                    if (key == "RedisConns" || key == "connstring")
                    {
                        _systemConfig.Add(key, Mtd.Decrypt("DECRYPT_KEY_PLACEHOLDER", ConfigurationManager.AppSettings[key]));
                    }
                    else
                        _systemConfig.Add(key, ConfigurationManager.AppSettings[key]);
                }

                _loginUser.Add("UserName", "default");
                _loginUser.Add("UserNo", "default");

                // Overrides any ComponentName from the config file; it is the menu number used for
                // the rights lookup below.
                _systemConfig["ComponentName"] = "BaseData";

                menu.LoadMenuAuth(_systemConfig);
                // A missing menu object or an empty rights list both close the window.
                if (menu.IMenu == null)
                {
                    MessageBox.Show("没有权限操作");
                    Close();
                    return;
                }

                //判断当前组件是否有没有授权菜单或者权限,有则隐藏和不可操作
                roleList = menu.IMenu.IGetAuthByMenuNo(_systemConfig["ComponentName"]);
                if (roleList.Count <= 0)
                {
                    MessageBox.Show("没有权限操作");
                    Close();
                    return;
                }

                // The default user entries are replaced with the identity reported by the menu
                // object.
                _loginUser["UserName"] = menu.IMenu.IUserName;
                _loginUser["UserNo"] = menu.IMenu.IUserNo;

                foreach (ToolStripMenuItem o in menuStrip1.Items)
                {
                    // A menu item stays visible only when its Tag, such as M050, appears in the
                    // rights list.
                    o.Visible = roleList.Where(w => w == o.Tag.ToString()).Count() > 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup shows the message and exits the application.
                MessageBox.Show(ex.Message);
                Application.Exit();
            }
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Both forms get the same dictionary instances, not copies.
            PCDataBackRestore frm = new PCDataBackRestore(_systemConfig,_loginUser);
            frm.ShowDialog();
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            DBDataClear frm = new DBDataClear(_systemConfig, _loginUser);
            frm.ShowDialog();
        }
    }
}
