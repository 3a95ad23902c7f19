/*
 * Lets a user enter a DB2 server, database, user and password in four text boxes, and converts
 * between those boxes and a semicolon-separated connection string. GetConntectString reads the
 * boxes to build the string. SetConntectString splits a string into key/value pairs and writes
 * each recognized value back to its box, so both methods use the same keys. Check accepts any
 * input.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace EvleRen.Data.Select.Controls
{
    public class UcDB2 : System.Windows.Forms.UserControl, IDBSeting
    {
        private System.Windows.Forms.GroupBox gcDB2;
        private System.Windows.Forms.Label labelControl11;
        private System.Windows.Forms.TextBox db2Pwd;
        private System.Windows.Forms.Label labelControl13;
        private System.Windows.Forms.TextBox db2User;
        private System.Windows.Forms.Label labelControl14;
        private System.Windows.Forms.TextBox db2DataBase;
        private System.Windows.Forms.Label labelControl15;
        private System.Windows.Forms.TextBox db2IP;
        private System.ComponentModel.IContainer components = null;

        public UcDB2()
        {
            InitializeComponent();
        }

        #region IDBSeting 成员

        public bool Check()
        {
            return true;
        }

        public string GetConntectString()
        {
            StringBuilder stb = new StringBuilder(100);
            stb.Append(String.Format("Database={0};User id={1};Password={2};Server={3}", db2DataBase.Text, db2User.Text, db2Pwd.Text, db2IP.Text));
            return stb.ToString();
        }

        public void SetConntectString(string connectionString)
        {
            // Keys are found by case-sensitive substring, so "User id" matches "User". Empty
            // segments, such as one after a trailing ';', match no key and are skipped. Segments
            // with unknown keys are ignored, and boxes they would fill keep their current text.
            string[] rcs = connectionString.Split(new char[] { ';' });
            foreach (string rc in rcs)
            {
                string[] ss = rc.Split(new char[] { '=' }, 2);
                if (ss[0].IndexOf("Server") > -1)
                {
                    db2IP.Text = ss[1];
                }
                else if (ss[0].IndexOf("Database") > -1)
                {
                    db2DataBase.Text = ss[1];
                }
                else if (ss[0].IndexOf("User") > -1)
                {
                    db2User.Text = ss[1];
                }
                else if (ss[0].IndexOf("Password") > -1)
                {
                    db2Pwd.Text = ss[1];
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
            this.gcDB2 = new System.Windows.Forms.GroupBox();
            this.labelControl11 = new System.Windows.Forms.Label();
            this.db2Pwd = new System.Windows.Forms.TextBox();
            this.labelControl13 = new System.Windows.Forms.Label();
            this.db2User = new System.Windows.Forms.TextBox();
            this.labelControl14 = new System.Windows.Forms.Label();
            this.db2DataBase = new System.Windows.Forms.TextBox();
            this.labelControl15 = new System.Windows.Forms.Label();
            this.db2IP = new System.Windows.Forms.TextBox();
            this.gcDB2.SuspendLayout();
            this.SuspendLayout();
            // 
            // gcDB2
            // 
            this.gcDB2.Controls.Add(this.labelControl11);
            this.gcDB2.Controls.Add(this.db2Pwd);
            this.gcDB2.Controls.Add(this.labelControl13);
            this.gcDB2.Controls.Add(this.db2User);
            this.gcDB2.Controls.Add(this.labelControl14);
            this.gcDB2.Controls.Add(this.db2DataBase);
            this.gcDB2.Controls.Add(this.labelControl15);
            this.gcDB2.Controls.Add(this.db2IP);
            this.gcDB2.Location = new System.Drawing.Point(3, 3);
            this.gcDB2.Name = "gcDB2";
            this.gcDB2.Size = new System.Drawing.Size(328, 154);
            this.gcDB2.TabIndex = 4;
            this.gcDB2.TabStop = false;
            this.gcDB2.Text = "IBM DB2 数据库";
            // 
            // labelControl11
            // 
            this.labelControl11.Location = new System.Drawing.Point(27, 110);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(45, 14);
            this.labelControl11.TabIndex = 20;
            this.labelControl11.Text = "密码(&P):";
            // 
            // db2Pwd
            // 
            this.db2Pwd.Location = new System.Drawing.Point(102, 106);
            this.db2Pwd.Name = "db2Pwd";
            this.db2Pwd.Size = new System.Drawing.Size(150, 21);
            this.db2Pwd.TabIndex = 3;
            // 
            // labelControl13
            // 
            this.labelControl13.Location = new System.Drawing.Point(27, 83);
            this.labelControl13.Name = "labelControl13";
            this.labelControl13.Size = new System.Drawing.Size(58, 14);
            this.labelControl13.TabIndex = 11;
            this.labelControl13.Text = "用户名(&U):";
            // 
            // db2User
            // 
            this.db2User.Location = new System.Drawing.Point(102, 79);
            this.db2User.Name = "db2User";
            this.db2User.Size = new System.Drawing.Size(150, 21);
            this.db2User.TabIndex = 2;
            // 
            // labelControl14
            // 
            this.labelControl14.Location = new System.Drawing.Point(27, 56);
            this.labelControl14.Name = "labelControl14";
            this.labelControl14.Size = new System.Drawing.Size(52, 14);
            this.labelControl14.TabIndex = 9;
            this.labelControl14.Text = "数据库名:";
            // 
            // db2DataBase
            // 
            this.db2DataBase.Location = new System.Drawing.Point(102, 52);
            this.db2DataBase.Name = "db2DataBase";
            this.db2DataBase.Size = new System.Drawing.Size(150, 21);
            this.db2DataBase.TabIndex = 1;
            // 
            // labelControl15
            // 
            this.labelControl15.Location = new System.Drawing.Point(27, 29);
            this.labelControl15.Name = "labelControl15";
            this.labelControl15.Size = new System.Drawing.Size(69, 14);
            this.labelControl15.TabIndex = 7;
            this.labelControl15.Text = "服务器名(&E):";
            // 
            // db2IP
            // 
            this.db2IP.Location = new System.Drawing.Point(102, 25);
            this.db2IP.Name = "db2IP";
            this.db2IP.Size = new System.Drawing.Size(150, 21);
            this.db2IP.TabIndex = 0;
            // 
            // UcDB2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gcDB2);
            this.Name = "UcDB2";
            this.Size = new System.Drawing.Size(342, 162);
            this.gcDB2.ResumeLayout(false);
            this.gcDB2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
