using System;
using System.Text;
using System.Windows.Forms;

namespace EvleRen.Data.Select.Controls
{
    /// <summary>
    /// Settings panel for Oracle connections: data source, user and password.
    /// </summary>
    public class UcOracle : System.Windows.Forms.UserControl, IDBSeting
    {
        private System.Windows.Forms.GroupBox gcorc;
        private System.Windows.Forms.Label labelControl9;
        private System.Windows.Forms.TextBox orcPwd;
        private System.Windows.Forms.Label labelControl10;
        private System.Windows.Forms.TextBox orcUser;
        private System.Windows.Forms.Label labelControl16;
        private System.Windows.Forms.TextBox orcDataSource;
        private System.ComponentModel.IContainer components = null;

        public UcOracle()
        {
            InitializeComponent();
        }

        #region IDBSeting 成员

        public bool Check()
        {
            return true;
        }

        /// <summary>
        /// Example: data source "orcl", user "u" and password "p" give "Data Source=orcl;User
        /// ID=u;Password=p;".
        /// </summary>
        public string GetConntectString()
        {
            StringBuilder stb = new StringBuilder(100);
            stb.Append(String.Format("Data Source={0};User ID={1};Password={2};", orcDataSource.Text, orcUser.Text, orcPwd.Text));
            return stb.ToString();
        }

        public void SetConntectString(string connectionString)
        {
            string[] rcs = connectionString.Split(new char[] { ';' });
            foreach (string rc in rcs)
            {
                string[] ss = rc.Split(new char[] { '=' }, 2);
                if (ss[0].IndexOf("Data") > -1)
                {
                    orcDataSource.Text = ss[1];
                }
                else if (ss[0].IndexOf("User") > -1)
                {
                    orcUser.Text = ss[1];
                }
                else if (ss[0].IndexOf("Password") > -1)
                {
                    orcPwd.Text = ss[1];
                }
            }
        }

        #endregion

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
            this.gcorc = new System.Windows.Forms.GroupBox();
            this.labelControl9 = new System.Windows.Forms.Label();
            this.orcPwd = new System.Windows.Forms.TextBox();
            this.labelControl10 = new System.Windows.Forms.Label();
            this.orcUser = new System.Windows.Forms.TextBox();
            this.labelControl16 = new System.Windows.Forms.Label();
            this.orcDataSource = new System.Windows.Forms.TextBox();
            this.gcorc.SuspendLayout();
            this.SuspendLayout();
            // 
            // gcorc
            // 
            this.gcorc.Controls.Add(this.labelControl9);
            this.gcorc.Controls.Add(this.orcPwd);
            this.gcorc.Controls.Add(this.labelControl10);
            this.gcorc.Controls.Add(this.orcUser);
            this.gcorc.Controls.Add(this.labelControl16);
            this.gcorc.Controls.Add(this.orcDataSource);
            this.gcorc.Location = new System.Drawing.Point(3, 3);
            this.gcorc.Name = "gcorc";
            this.gcorc.Size = new System.Drawing.Size(328, 151);
            this.gcorc.TabIndex = 4;
            this.gcorc.TabStop = false;
            this.gcorc.Text = "Oracle 数据库";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(27, 83);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(45, 14);
            this.labelControl9.TabIndex = 20;
            this.labelControl9.Text = "密码(&P):";
            // 
            // orcPwd
            // 
            this.orcPwd.Location = new System.Drawing.Point(102, 79);
            this.orcPwd.Name = "orcPwd";
            this.orcPwd.PasswordChar = '*';
            this.orcPwd.Size = new System.Drawing.Size(150, 21);
            this.orcPwd.TabIndex = 2;
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(27, 56);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(58, 14);
            this.labelControl10.TabIndex = 11;
            this.labelControl10.Text = "用户名(&U):";
            // 
            // orcUser
            // 
            this.orcUser.Location = new System.Drawing.Point(102, 52);
            this.orcUser.Name = "orcUser";
            this.orcUser.Size = new System.Drawing.Size(150, 21);
            this.orcUser.TabIndex = 1;
            // 
            // labelControl16
            // 
            this.labelControl16.Location = new System.Drawing.Point(27, 29);
            this.labelControl16.Name = "labelControl16";
            this.labelControl16.Size = new System.Drawing.Size(69, 14);
            this.labelControl16.TabIndex = 7;
            this.labelControl16.Text = "数据源(&E):";
            // 
            // orcDataSource
            // 
            this.orcDataSource.Location = new System.Drawing.Point(102, 25);
            this.orcDataSource.Name = "orcDataSource";
            this.orcDataSource.Size = new System.Drawing.Size(150, 21);
            this.orcDataSource.TabIndex = 0;
            // 
            // UcOracle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gcorc);
            this.Name = "UcOracle";
            this.Size = new System.Drawing.Size(336, 159);
            this.gcorc.ResumeLayout(false);
            this.gcorc.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
