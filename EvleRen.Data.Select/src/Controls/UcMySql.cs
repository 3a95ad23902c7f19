using System;
using System.Text;
using System.Windows.Forms;

namespace EvleRen.Data.Select.Controls
{
    /// <summary>
    /// Settings panel for MySQL connections: server, port, database, user and password.
    /// </summary>
    public class UcMySql : System.Windows.Forms.UserControl, IDBSeting
    {
        private System.Windows.Forms.GroupBox gcMysql;
        private System.Windows.Forms.Label labelControl17;
        private System.Windows.Forms.TextBox mysqlPwd;
        private System.Windows.Forms.Label labelControl19;
        private System.Windows.Forms.TextBox mysqlUser;
        private System.Windows.Forms.Label labelControl20;
        private System.Windows.Forms.TextBox mysqlDataBase;
        private System.Windows.Forms.Label labelControl21;
        private System.Windows.Forms.TextBox mysqlServer;
        private System.Windows.Forms.Label labelControl18;
        private System.Windows.Forms.TextBox mysqlPort;
        private System.ComponentModel.IContainer components = null;

        public UcMySql()
        {
            InitializeComponent();
        }

        #region IDBSeting 成员

        public bool Check()
        {
            return true;
        }

        /// <summary>
        /// Example: server "s", port "3307", database "d", user "u" and password "p" give
        /// "Server=s;Port=3307;Database=d;User Id=u;Password=p"; an empty port is the default 3306.
        /// </summary>
        public string GetConntectString()
        {
            StringBuilder stb = new StringBuilder(100);
            stb.Append(String.Format("Server={0};Port={1};Database={2};User Id={3};Password={4}", mysqlServer.Text, mysqlPort.Text, mysqlDataBase.Text, mysqlUser.Text, mysqlPwd.Text));
            return stb.ToString();
        }

        public void SetConntectString(string connectionString)
        {
            string[] rcs = connectionString.Split(new char[] { ';' });
            foreach (string rc in rcs)
            {
                string[] ss = rc.Split(new char[] { '=' }, 2);
                if (ss[0].IndexOf("Server") > -1)
                {
                    mysqlServer.Text = ss[1];
                }
                else if (ss[0].IndexOf("Port") > -1)
                {
                    mysqlPort.Text = ss[1];
                }
                else if (ss[0].IndexOf("Database") > -1)
                {
                    mysqlDataBase.Text = ss[1];
                }
                else if (ss[0].IndexOf("User") > -1)
                {
                    mysqlUser.Text = ss[1];
                }
                else if (ss[0].IndexOf("Password") > -1)
                {
                    mysqlPwd.Text = ss[1];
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
            this.gcMysql = new System.Windows.Forms.GroupBox();
            this.labelControl17 = new System.Windows.Forms.Label();
            this.mysqlPwd = new System.Windows.Forms.TextBox();
            this.labelControl19 = new System.Windows.Forms.Label();
            this.mysqlUser = new System.Windows.Forms.TextBox();
            this.labelControl20 = new System.Windows.Forms.Label();
            this.mysqlDataBase = new System.Windows.Forms.TextBox();
            this.labelControl21 = new System.Windows.Forms.Label();
            this.mysqlServer = new System.Windows.Forms.TextBox();
            this.labelControl18 = new System.Windows.Forms.Label();
            this.mysqlPort = new System.Windows.Forms.TextBox();
            this.gcMysql.SuspendLayout();
            this.SuspendLayout();
            // 
            // gcMysql
            // 
            this.gcMysql.Controls.Add(this.labelControl17);
            this.gcMysql.Controls.Add(this.mysqlPwd);
            this.gcMysql.Controls.Add(this.labelControl19);
            this.gcMysql.Controls.Add(this.mysqlUser);
            this.gcMysql.Controls.Add(this.labelControl20);
            this.gcMysql.Controls.Add(this.mysqlDataBase);
            this.gcMysql.Controls.Add(this.labelControl21);
            this.gcMysql.Controls.Add(this.mysqlServer);
            this.gcMysql.Controls.Add(this.labelControl18);
            this.gcMysql.Controls.Add(this.mysqlPort);
            this.gcMysql.Location = new System.Drawing.Point(3, 3);
            this.gcMysql.Name = "gcMysql";
            this.gcMysql.Size = new System.Drawing.Size(328, 162);
            this.gcMysql.TabIndex = 4;
            this.gcMysql.TabStop = false;
            this.gcMysql.Text = "MySQL 数据库";
            // 
            // labelControl17
            // 
            this.labelControl17.Location = new System.Drawing.Point(27, 96);
            this.labelControl17.Name = "labelControl17";
            this.labelControl17.Size = new System.Drawing.Size(45, 14);
            this.labelControl17.TabIndex = 20;
            this.labelControl17.Text = "密码(&P):";
            // 
            // mysqlPwd
            // 
            this.mysqlPwd.Location = new System.Drawing.Point(102, 92);
            this.mysqlPwd.Name = "mysqlPwd";
            this.mysqlPwd.PasswordChar = '*';
            this.mysqlPwd.Size = new System.Drawing.Size(150, 21);
            this.mysqlPwd.TabIndex = 3;
            // 
            // labelControl19
            // 
            this.labelControl19.Location = new System.Drawing.Point(27, 72);
            this.labelControl19.Name = "labelControl19";
            this.labelControl19.Size = new System.Drawing.Size(58, 14);
            this.labelControl19.TabIndex = 11;
            this.labelControl19.Text = "用户名(&U):";
            // 
            // mysqlUser
            // 
            this.mysqlUser.Location = new System.Drawing.Point(102, 68);
            this.mysqlUser.Name = "mysqlUser";
            this.mysqlUser.Size = new System.Drawing.Size(150, 21);
            this.mysqlUser.TabIndex = 2;
            // 
            // labelControl20
            // 
            this.labelControl20.Location = new System.Drawing.Point(27, 48);
            this.labelControl20.Name = "labelControl20";
            this.labelControl20.Size = new System.Drawing.Size(52, 14);
            this.labelControl20.TabIndex = 9;
            this.labelControl20.Text = "数据库名:";
            // 
            // mysqlDataBase
            // 
            this.mysqlDataBase.Location = new System.Drawing.Point(102, 44);
            this.mysqlDataBase.Name = "mysqlDataBase";
            this.mysqlDataBase.Size = new System.Drawing.Size(150, 21);
            this.mysqlDataBase.TabIndex = 1;
            // 
            // labelControl21
            // 
            this.labelControl21.Location = new System.Drawing.Point(27, 24);
            this.labelControl21.Name = "labelControl21";
            this.labelControl21.Size = new System.Drawing.Size(69, 14);
            this.labelControl21.TabIndex = 7;
            this.labelControl21.Text = "服务器名(&E):";
            // 
            // mysqlServer
            // 
            this.mysqlServer.Location = new System.Drawing.Point(102, 20);
            this.mysqlServer.Name = "mysqlServer";
            this.mysqlServer.Size = new System.Drawing.Size(150, 21);
            this.mysqlServer.TabIndex = 0;
            // 
            // labelControl18
            // 
            this.labelControl18.Location = new System.Drawing.Point(27, 120);
            this.labelControl18.Name = "labelControl18";
            this.labelControl18.Size = new System.Drawing.Size(45, 14);
            this.labelControl18.TabIndex = 21;
            this.labelControl18.Text = "端口:";
            // 
            // mysqlPort
            // 
            this.mysqlPort.Location = new System.Drawing.Point(102, 116);
            this.mysqlPort.Name = "mysqlPort";
            this.mysqlPort.Size = new System.Drawing.Size(150, 21);
            this.mysqlPort.TabIndex = 4;
            // 
            // UcMySql
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gcMysql);
            this.Name = "UcMySql";
            this.Size = new System.Drawing.Size(338, 170);
            this.gcMysql.ResumeLayout(false);
            this.gcMysql.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
