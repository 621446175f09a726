using System;
using System.Windows.Forms;

namespace FrmTemp
{
    /// <summary>
    /// 窗口模板的入口类
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
        }
    }

}//namespace FrmTemp
