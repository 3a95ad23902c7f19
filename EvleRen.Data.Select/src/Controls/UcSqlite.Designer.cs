namespace EvleRen.Data.Select.Controls
{
    partial class UcSqlite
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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要 
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSQLite = new System.Windows.Forms.Button();
            this.gcSQLite = new System.Windows.Forms.GroupBox();
            this.labelControl18 = new System.Windows.Forms.Label();
            this.txtSQLiteDB = new System.Windows.Forms.TextBox();
            this.gcSQLite.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSQLite
            // 
            this.btnSQLite.Location = new System.Drawing.Point(250, 56);
            this.btnSQLite.Name = "btnSQLite";
            this.btnSQLite.Size = new System.Drawing.Size(67, 23);
            this.btnSQLite.TabIndex = 21;
            this.btnSQLite.Text = "浏览(&B)..";
            this.btnSQLite.Click += new System.EventHandler(this.btnSQLite_Click);
            // 
            // gcSQLite
            // 
            this.gcSQLite.Controls.Add(this.btnSQLite);
            this.gcSQLite.Controls.Add(this.labelControl18);
            this.gcSQLite.Controls.Add(this.txtSQLiteDB);
            this.gcSQLite.Location = new System.Drawing.Point(3, 3);
            this.gcSQLite.Name = "gcSQLite";
            this.gcSQLite.Size = new System.Drawing.Size(328, 154);
            this.gcSQLite.TabIndex = 29;
            this.gcSQLite.TabStop = false;
            this.gcSQLite.Text = "SQLite 数据库";
            // 
            // labelControl18
            // 
            this.labelControl18.Location = new System.Drawing.Point(14, 29);
            this.labelControl18.Name = "labelControl18";
            this.labelControl18.Size = new System.Drawing.Size(82, 14);
            this.labelControl18.TabIndex = 7;
            this.labelControl18.Text = "数据库文件(&D):";
            // 
            // txtSQLiteDB
            // 
            this.txtSQLiteDB.Location = new System.Drawing.Point(23, 56);
            this.txtSQLiteDB.Name = "txtSQLiteDB";
            this.txtSQLiteDB.Size = new System.Drawing.Size(228, 21);
            this.txtSQLiteDB.TabIndex = 0;
            // 
            // UcSqlite
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gcSQLite);
            this.Name = "UcSqlite";
            this.Size = new System.Drawing.Size(336, 161);
            this.gcSQLite.ResumeLayout(false);
            this.gcSQLite.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnSQLite;
        private System.Windows.Forms.GroupBox gcSQLite;
        private System.Windows.Forms.Label labelControl18;
        private System.Windows.Forms.TextBox txtSQLiteDB;

    }
}
