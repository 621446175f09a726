using System.Collections.Generic;
using System.Windows.Forms;

namespace ComponentParts
{
    /// <summary>
    /// 组件窗体：宿主程序以 MEF 组合并按菜单编号打开
    /// </summary>
    public class IFormManageCompose : Form
    {
        /// <summary>
        /// 已授权的菜单编号，null 为不做权限控制
        /// </summary>
        public List<string> FrmAutoList { get; set; }
    }

    /// <summary>
    /// 宿主程序登录组件提供的菜单权限
    /// </summary>
    public interface IMenu
    {
        List<string> IGetAuthByMenuNo(string menuNo);
        string IUserName { get; }
        string IUserNo { get; }
    }
}
