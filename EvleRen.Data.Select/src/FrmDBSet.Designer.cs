namespace EvleRen.Data.Select 
{
    partial class FrmDBSet
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labelControl1 = new System.Windows.Forms.Label();
            this.txtDBtype = new System.Windows.Forms.TextBox();
            this.labelControl2 = new System.Windows.Forms.Label();
            this.btnDBtypes = new System.Windows.Forms.Button();
            this.btnConntest = new System.Windows.Forms.Button();
            this.txtConnect = new System.Windows.Forms.TextBox();
            this.labelControl8 = new System.Windows.Forms.Label();
            this.gcDB2 = new EvleRen.Data.Select.Controls.UcDB2();
            this.gcOLEDB = new EvleRen.Data.Select.Controls.UcMSAccess();
            this.gcorc = new EvleRen.Data.Select.Controls.UcOracle();
            this.gcSQLite = new EvleRen.Data.Select.Controls.UcSqlite();
            this.gcMysql = new EvleRen.Data.Select.Controls.UcMySql();
            this.gcMSSqlServer = new EvleRen.Data.Select.Controls.UcMSServer();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(522, 457);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "连接(&C)";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(603, 457);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "取消";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(326, 14);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "输入信息以连接到选定的数据源,或点击\"更改\"选择另一数据源";
            // 
            // txtDBtype
            // 
            this.txtDBtype.Location = new System.Drawing.Point(87, 32);
            this.txtDBtype.Name = "txtDBtype";
            this.txtDBtype.ReadOnly = true;
            this.txtDBtype.Size = new System.Drawing.Size(169, 21);
            this.txtDBtype.TabIndex = 0;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(12, 35);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(57, 14);
            this.labelControl2.TabIndex = 4;
            this.labelControl2.Text = "数据源(&S):";
            // 
            // btnDBtypes
            // 
            this.btnDBtypes.Location = new System.Drawing.Point(262, 31);
            this.btnDBtypes.Name = "btnDBtypes";
            this.btnDBtypes.Size = new System.Drawing.Size(75, 23);
            this.btnDBtypes.TabIndex = 5;
            this.btnDBtypes.Text = "更改(&C)..";
            this.btnDBtypes.Click += new System.EventHandler(this.btnDBtypes_Click);
            // 
            // btnConntest
            // 
            this.btnConntest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConntest.Location = new System.Drawing.Point(356, 457);
            this.btnConntest.Name = "btnConntest";
            this.btnConntest.Size = new System.Drawing.Size(90, 23);
            this.btnConntest.TabIndex = 5;
            this.btnConntest.Text = "测试连接(&T)";
            this.btnConntest.Click += new System.EventHandler(this.Conntest_Click);
            // 
            // txtConnect
            // 
            this.txtConnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtConnect.Location = new System.Drawing.Point(12, 407);
            this.txtConnect.Multiline = true;
            this.txtConnect.Name = "txtConnect";
            this.txtConnect.ReadOnly = true;
            this.txtConnect.Size = new System.Drawing.Size(325, 40);
            this.txtConnect.TabIndex = 4;
            // 
            // labelControl8
            // 
            this.labelControl8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelControl8.Location = new System.Drawing.Point(12, 387);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(64, 14);
            this.labelControl8.TabIndex = 25;
            this.labelControl8.Text = "连接字符串:";
            // 
            // gcDB2
            // 
            this.gcDB2.Location = new System.Drawing.Point(127, 230);
            this.gcDB2.Name = "gcDB2";
            this.gcDB2.Size = new System.Drawing.Size(342, 162);
            this.gcDB2.TabIndex = 28;
            // 
            // gcOLEDB
            // 
            this.gcOLEDB.Location = new System.Drawing.Point(97, 205);
            this.gcOLEDB.Name = "gcOLEDB";
            this.gcOLEDB.Size = new System.Drawing.Size(335, 160);
            this.gcOLEDB.TabIndex = 29;
            // 
            // gcorc
            // 
            this.gcorc.Location = new System.Drawing.Point(72, 178);
            this.gcorc.Name = "gcorc";
            this.gcorc.Size = new System.Drawing.Size(336, 159);
            this.gcorc.TabIndex = 30;
            // 
            // gcSQLite
            // 
            this.gcSQLite.Location = new System.Drawing.Point(46, 153);
            this.gcSQLite.Name = "gcSQLite";
            this.gcSQLite.Size = new System.Drawing.Size(336, 161);
            this.gcSQLite.TabIndex = 31;
            // 
            // gcMysql
            // 
            this.gcMysql.Location = new System.Drawing.Point(33, 126);
            this.gcMysql.Name = "gcMysql";
            this.gcMysql.Size = new System.Drawing.Size(338, 170);
            this.gcMysql.TabIndex = 33;
            // 
            // gcMSSqlServer
            // 
            this.gcMSSqlServer.Location = new System.Drawing.Point(10, 55);
            this.gcMSSqlServer.Name = "gcMSSqlServer";
            this.gcMSSqlServer.Size = new System.Drawing.Size(334, 237);
            this.gcMSSqlServer.TabIndex = 32;
            // 
            // FrmDBSet
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(690, 492);
            this.Controls.Add(this.gcDB2);
            this.Controls.Add(this.gcOLEDB);
            this.Controls.Add(this.gcorc);
            this.Controls.Add(this.gcSQLite);
            this.Controls.Add(this.gcMysql);
            this.Controls.Add(this.gcMSSqlServer);
            this.Controls.Add(this.txtConnect);
            this.Controls.Add(this.labelControl8);
            this.Controls.Add(this.btnConntest);
            this.Controls.Add(this.btnDBtypes);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.txtDBtype);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmDBSet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "数据库连接";
            this.Load += new System.EventHandler(this.FrmDBSet_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label labelControl1;
        private System.Windows.Forms.TextBox txtDBtype;
        private System.Windows.Forms.Label labelControl2;
        private System.Windows.Forms.Button btnDBtypes;
        private System.Windows.Forms.Button btnConntest;
        private System.Windows.Forms.TextBox txtConnect;
        private System.Windows.Forms.Label labelControl8;
        private EvleRen.Data.Select.Controls.UcDB2 gcDB2;
        private EvleRen.Data.Select.Controls.UcMSAccess gcOLEDB;
        private EvleRen.Data.Select.Controls.UcOracle gcorc;
        private EvleRen.Data.Select.Controls.UcSqlite gcSQLite;
        private EvleRen.Data.Select.Controls.UcMSServer gcMSSqlServer;
        private EvleRen.Data.Select.Controls.UcMySql gcMysql;
    }
}
