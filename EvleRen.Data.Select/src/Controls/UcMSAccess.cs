/*
 * Edits the settings for an Access file opened through the Jet OLE DB provider: a file path, typed
 * or chosen in a browse dialog, plus a user name preset to "Admin" and a password.
 * GetConntectString assembles the provider string from these three boxes, and SetConntectString
 * parses such a string back into them. The Provider part is ignored on parsing, so the string
 * written out always names Jet 4.0. Check accepts any input.
 */
using System;  
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Collections; using System.IO;
using System.Windows.Forms;

namespace EvleRen.Data.Select.Controls
{
    /// <summary>
    /// Windows用户控件
    /// </summary>
    public class UcMSAccess : System.Windows.Forms.UserControl, IDBSeting
    {
        private System.Windows.Forms.GroupBox gcOLEDB;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label labelControl3;
        private System.Windows.Forms.TextBox txtAccessPwd;
        private System.Windows.Forms.Label labelControl4;
        private System.Windows.Forms.TextBox txtAccessUser;
        private System.Windows.Forms.Button btnAccessBrowse;
        private System.Windows.Forms.TextBox txtAccessPath;
        private System.Windows.Forms.Label labelControl12;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UcMSAccess()
        {
            InitializeComponent();
        }

        #region IDBSeting 成员

        public bool Check()
        {
            return true;
        }

        /// <summary>
        /// With the default user and no password this gives "Provider=Microsoft.Jet.OLEDB.4.0;Data
        /// Source=C:\db\a.mdb;User ID=Admin;Password=;". The closing ';' becomes an empty segment,
        /// which SetConntectString skips.
        /// </summary>
        public string GetConntectString()
        {
            StringBuilder stb = new StringBuilder(100);
            stb.Append("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=");
            stb.Append(txtAccessPath.Text);
            stb.Append(";User ID=");
            stb.Append(txtAccessUser.Text);
            stb.Append(";Password=");
            stb.Append(txtAccessPwd.Text);
            stb.Append(";");
            return stb.ToString();
        }

        public void SetConntectString(string connectionString)
        {
            string[] rcs = connectionString.Split(new char[] { ';' });
            foreach (string rc in rcs)
            {
                string[] ss = rc.Split(new char[] { '=' }, 2);
                // "Data" is tested first, so any key containing it (here "Data Source") fills the
                // path. "Provider" matches none of the three tests and is dropped.
                if (ss[0].IndexOf("Data") > -1)
                {
                    txtAccessPath.Text = ss[1];
                }
                else if (ss[0].IndexOf("Password") > -1)
                {
                    txtAccessPwd.Text = ss[1];
                }
                else if (ss[0].IndexOf("User") > -1)
                {
                    txtAccessUser.Text = ss[1];
                }
            }
        }
        #endregion
        /// <summary>
        /// The path box changes only when the user confirms with OK. RestoreDirectory puts the
        /// process's current directory back after the dialog closes, and the dialog is disposed
        /// after either OK or Cancel.
        /// </summary>
        private void btnAccessBrowse_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Microsoft Access 数据库(*.mdb;*.accdb)|*.mdb;*.accdb|所有文件(*.*)|*.*";
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                txtAccessPath.Text = dialog.FileName;
            }
            dialog.Dispose();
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
            this.gcOLEDB = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelControl3 = new System.Windows.Forms.Label();
            this.txtAccessPwd = new System.Windows.Forms.TextBox();
            this.labelControl4 = new System.Windows.Forms.Label();
            this.txtAccessUser = new System.Windows.Forms.TextBox();
            this.btnAccessBrowse = new System.Windows.Forms.Button();
            this.txtAccessPath = new System.Windows.Forms.TextBox();
            this.labelControl12 = new System.Windows.Forms.Label();
            this.gcOLEDB.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // gcOLEDB
            // 
            this.gcOLEDB.Controls.Add(this.groupBox2);
            this.gcOLEDB.Controls.Add(this.btnAccessBrowse);
            this.gcOLEDB.Controls.Add(this.txtAccessPath);
            this.gcOLEDB.Controls.Add(this.labelControl12);
            this.gcOLEDB.Location = new System.Drawing.Point(5, 3);
            this.gcOLEDB.Name = "gcOLEDB";
            this.gcOLEDB.Size = new System.Drawing.Size(325, 154);
            this.gcOLEDB.TabIndex = 3;
            this.gcOLEDB.TabStop = false;
            this.gcOLEDB.Text = "Microsoft Access 数据文件";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelControl3);
            this.groupBox2.Controls.Add(this.txtAccessPwd);
            this.groupBox2.Controls.Add(this.labelControl4);
            this.groupBox2.Controls.Add(this.txtAccessUser);
            this.groupBox2.Location = new System.Drawing.Point(6, 57);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(313, 89);
            this.groupBox2.TabIndex = 30;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "登录到数据库";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(8, 51);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(45, 14);
            this.labelControl3.TabIndex = 11;
            this.labelControl3.Text = "密码(&P):";
            // 
            // txtAccessPwd
            // 
            this.txtAccessPwd.Location = new System.Drawing.Point(77, 46);
            this.txtAccessPwd.Name = "txtAccessPwd";
            this.txtAccessPwd.PasswordChar = '*';
            this.txtAccessPwd.Size = new System.Drawing.Size(194, 21);
            this.txtAccessPwd.TabIndex = 1;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(8, 22);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(58, 14);
            this.labelControl4.TabIndex = 9;
            this.labelControl4.Text = "用户名(&U):";
            // 
            // txtAccessUser
            // 
            this.txtAccessUser.Location = new System.Drawing.Point(77, 17);
            this.txtAccessUser.Name = "txtAccessUser";
            this.txtAccessUser.Size = new System.Drawing.Size(194, 21);
            this.txtAccessUser.TabIndex = 0;
            this.txtAccessUser.Text = "Admin";
            // 
            // btnAccessBrowse
            // 
            this.btnAccessBrowse.Location = new System.Drawing.Point(257, 26);
            this.btnAccessBrowse.Name = "btnAccessBrowse";
            this.btnAccessBrowse.Size = new System.Drawing.Size(67, 23);
            this.btnAccessBrowse.TabIndex = 20;
            this.btnAccessBrowse.Text = "浏览(&B)..";
            this.btnAccessBrowse.Click += new System.EventHandler(this.btnAccessBrowse_Click);
            // 
            // txtAccessPath
            // 
            this.txtAccessPath.Location = new System.Drawing.Point(81, 28);
            this.txtAccessPath.Name = "txtAccessPath";
            this.txtAccessPath.Size = new System.Drawing.Size(165, 21);
            this.txtAccessPath.TabIndex = 0;
            // 
            // labelControl12
            // 
            this.labelControl12.Location = new System.Drawing.Point(9, 32);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(58, 14);
            this.labelControl12.TabIndex = 7;
            this.labelControl12.Text = "文件名:(&D)";
            // 
            // UcMSAccess
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gcOLEDB);
            this.Name = "UcMSAccess";
            this.Size = new System.Drawing.Size(335, 160);
            this.gcOLEDB.ResumeLayout(false);
            this.gcOLEDB.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
