using FrmTemp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SystemSettings.Common;

namespace SystemSettings
{
    /// <summary>
    /// Base for the tool forms. It holds the shared config and user dictionaries, filters one
    /// title-bar command and looks up translated messages.
    /// </summary>
    public class FrmTemp : PublicFrmTemp
    {
        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> _loginUser = new Dictionary<string, string>();

        private System.ComponentModel.IContainer components = null;

        public FrmTemp()
        {
            InitializeComponent();
            // Subscribed in the base constructor, so AfterLoad runs before a derived form's own
            // Load handler.
            this.Load += new System.EventHandler(this.AfterLoad);
        }

        /// <summary>
        /// 0x0112 is WM_SYSCOMMAND. Only command 0xF122 is altered; all other messages pass through
        /// unchanged.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            //屏蔽鼠标双击标题改变窗体大小
            if (m.Msg == 0x0112)
            {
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
            // Falls back to msg when no mapping is loaded, the name has no word code, or the word
            // is empty. Names match case-insensitively.
            if (Mtd.listWordLangMapping.Count <= 0)
                return msg;

            var wordCode = Mtd.listWordLangMapping.Where(w => w.ControlName.ToLower() == ctrlName.ToLower()).Select(s => s.WordCode).FirstOrDefault();

            if (string.IsNullOrEmpty(wordCode))
                return msg;

            return string.IsNullOrEmpty(Mtd.GetWordByCode(wordCode)) ? msg : Mtd.GetWordByCode(wordCode);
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
