namespace SystemSettings
{
    partial class PCDataBackRestore
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.grpDB = new System.Windows.Forms.GroupBox();
            this.dgvDataBase = new System.Windows.Forms.DataGridView();
            this.chkChoose = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.DBName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DBFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtDBIP = new System.Windows.Forms.TextBox();
            this.lblDBIP = new System.Windows.Forms.Label();
            this.lblBackupPath = new System.Windows.Forms.Label();
            this.txtBackupPath = new System.Windows.Forms.TextBox();
            this.btnBackup = new System.Windows.Forms.Button();
            this.btnRestore = new System.Windows.Forms.Button();
            this.grpDB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDataBase)).BeginInit();
            this.SuspendLayout();
            // 
            // grpDB
            // 
            this.grpDB.Controls.Add(this.dgvDataBase);
            this.grpDB.Location = new System.Drawing.Point(12, 61);
            this.grpDB.Name = "grpDB";
            this.grpDB.Size = new System.Drawing.Size(487, 150);
            this.grpDB.TabIndex = 25;
            this.grpDB.TabStop = false;
            this.grpDB.Text = "数据库选择";
            // 
            // dgvDataBase
            // 
            this.dgvDataBase.AllowUserToAddRows = false;
            this.dgvDataBase.AllowUserToDeleteRows = false;
            this.dgvDataBase.AllowUserToResizeRows = false;
            this.dgvDataBase.BackgroundColor = System.Drawing.Color.White;
            this.dgvDataBase.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDataBase.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.chkChoose,
            this.DBName,
            this.DBFileName});
            this.dgvDataBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvDataBase.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvDataBase.MultiSelect = false;
            this.dgvDataBase.Name = "dgvDataBase";
            this.dgvDataBase.RowHeadersVisible = false;
            this.dgvDataBase.TabIndex = 1;
            // 
            // chkChoose
            // 
            this.chkChoose.HeaderText = "选择";
            this.chkChoose.Name = "chkChoose";
            this.chkChoose.Width = 60;
            // 
            // DBName
            // 
            this.DBName.DataPropertyName = "DBName";
            this.DBName.HeaderText = "数据库";
            this.DBName.Name = "DBName";
            this.DBName.ReadOnly = true;
            this.DBName.Width = 110;
            // 
            // DBFileName
            // 
            this.DBFileName.DataPropertyName = "FileName";
            this.DBFileName.HeaderText = "数据库路径";
            this.DBFileName.Name = "DBFileName";
            this.DBFileName.ReadOnly = true;
            this.DBFileName.Width = 260;
            // 
            // txtDBIP
            // 
            this.txtDBIP.Location = new System.Drawing.Point(15, 24);
            this.txtDBIP.Name = "txtDBIP";
            this.txtDBIP.ReadOnly = true;
            this.txtDBIP.Size = new System.Drawing.Size(481, 21);
            this.txtDBIP.TabIndex = 27;
            this.txtDBIP.Text = "127.0.0.1\\SQLEXPRESS";
            this.txtDBIP.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txtDBIP_MouseDoubleClick);
            this.txtDBIP.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtDBIP_MouseDown);
            // 
            // lblDBIP
            // 
            this.lblDBIP.AutoSize = true;
            this.lblDBIP.Location = new System.Drawing.Point(13, 9);
            this.lblDBIP.Name = "lblDBIP";
            this.lblDBIP.TabIndex = 26;
            this.lblDBIP.Text = "本地数据库服务名";
            // 
            // lblBackupPath
            // 
            this.lblBackupPath.AutoSize = true;
            this.lblBackupPath.Location = new System.Drawing.Point(13, 222);
            this.lblBackupPath.Name = "lblBackupPath";
            this.lblBackupPath.TabIndex = 28;
            this.lblBackupPath.Text = "备份目录";
            // 
            // txtBackupPath
            // 
            this.txtBackupPath.Location = new System.Drawing.Point(15, 237);
            this.txtBackupPath.Name = "txtBackupPath";
            this.txtBackupPath.Size = new System.Drawing.Size(481, 21);
            this.txtBackupPath.TabIndex = 29;
            this.txtBackupPath.Text = "D:\\Program Files\\DataAndDebugBackup";
            // 
            // btnBackup
            // 
            this.btnBackup.Location = new System.Drawing.Point(336, 270);
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Size = new System.Drawing.Size(75, 23);
            this.btnBackup.TabIndex = 30;
            this.btnBackup.Text = "备份(&B)";
            this.btnBackup.UseVisualStyleBackColor = true;
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            // 
            // btnRestore
            // 
            this.btnRestore.Location = new System.Drawing.Point(417, 270);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(75, 23);
            this.btnRestore.TabIndex = 31;
            this.btnRestore.Text = "还原(&R)";
            this.btnRestore.UseVisualStyleBackColor = true;
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // PCDataBackRestore
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(504, 322);
            this.Controls.Add(this.btnRestore);
            this.Controls.Add(this.btnBackup);
            this.Controls.Add(this.txtBackupPath);
            this.Controls.Add(this.lblBackupPath);
            this.Controls.Add(this.txtDBIP);
            this.Controls.Add(this.lblDBIP);
            this.Controls.Add(this.grpDB);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "PCDataBackRestore";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "单机数据备份还原";
            this.Load += new System.EventHandler(this.PCDataBackRestore_Load);
            this.grpDB.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDataBase)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpDB;
        private System.Windows.Forms.DataGridView dgvDataBase;
        private System.Windows.Forms.DataGridViewCheckBoxColumn chkChoose;
        private System.Windows.Forms.DataGridViewTextBoxColumn DBName;
        private System.Windows.Forms.DataGridViewTextBoxColumn DBFileName;
        private System.Windows.Forms.TextBox txtDBIP;
        private System.Windows.Forms.Label lblDBIP;
        private System.Windows.Forms.Label lblBackupPath;
        private System.Windows.Forms.TextBox txtBackupPath;
        private System.Windows.Forms.Button btnBackup;
        private System.Windows.Forms.Button btnRestore;
    }
}
