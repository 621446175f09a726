using SystemSettings.Properties;
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SystemSettings
{
    /// <summary>
    /// 等待框
    /// </summary>
    public partial class frmWaitingBox : Form
    {
        /// <summary>
        /// 异步回调
        /// </summary>
        private IAsyncResult _AsyncResult;

        /// <summary>
        /// 委托
        /// </summary>
        private EventHandler<EventArgs> _Method;

        /// <summary>
        /// 时间间隔
        /// </summary>
        public int TimeSpan { get; set; }

        /// <summary>
        /// 窗体特效是否启用
        /// </summary>
        public bool FormEffectEnable { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="method">要等待的方法</param>
        public frmWaitingBox(EventHandler<EventArgs> method)
        {
            // Constructing the box shows it modally, so the constructor returns only once the
            // method has finished and the box has closed; what the method threw is thrown here.
            Initialize(method);

            this.ShowDialog();
            _Method.EndInvoke(_AsyncResult);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialize(EventHandler<EventArgs> method)
        {
            InitializeComponent();

            //透明度为100%
            this.Opacity = 1;

            //时间间隔
            this.TimeSpan = 500;

            _Method = method;

            // Polls every 500 ms, overriding the designer's 1000.
            timer1.Interval = this.TimeSpan;
            timer1.Start();
        }

        #region 事件处理
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Ticks before Shown find no async result and keep waiting.
            if (_AsyncResult != null)
            {
                if (_AsyncResult.IsCompleted)
                {
                    timer1.Stop();
                    this.Close();
                }
            }
        }

        private void frmWaitingBox_Shown(object sender, EventArgs e)
        {
            // BeginInvoke runs the method on a thread-pool thread, so it must not touch controls.
            _AsyncResult = _Method.BeginInvoke(null, null, null, null);
        }
        #endregion
    }
}
