/*
 * Edits SQL Server connection settings: a server name, Windows or SQL Server authentication chosen
 * by two radio buttons, a user and password for SQL Server authentication, and a database name
 * that can be picked from a list fetched from the server. GetConntectString and SetConntectString
 * convert between these controls and a connection string. The sqlconnnchange flag records whether
 * watched fields changed since the database list was last loaded. Edit handlers set the flag, and
 * entering the database box reloads the list only while it is set, then clears it.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using EvleRen.Common;

namespace EvleRen.Data.Select.Controls
{ 
    /// <summary>
    /// 微软数据库
    /// </summary>
    public class UcMSServer : System.Windows.Forms.UserControl,IDBSeting
    {
        private System.Windows.Forms.GroupBox gcMSSqlServer;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton ckUseS;
        private System.Windows.Forms.RadioButton ckUserW;
        private System.Windows.Forms.Label lbpasswd;
        private System.Windows.Forms.TextBox txtPwd;
        private System.Windows.Forms.Label lbusername;
        private System.Windows.Forms.TextBox txtUserID;
        private System.Windows.Forms.ComboBox cboMsDataBases;
        private System.Windows.Forms.Label labelControl7;
        private System.Windows.Forms.Label labelControl5;
        private System.Windows.Forms.TextBox txtIP;
        /// <summary>
        /// Starts true, so the first entry into the database box always loads the list.
        /// </summary>
        private bool sqlconnnchange = true;
        private System.ComponentModel.IContainer components = null;

        public UcMSServer()
        {
            InitializeComponent();
        }

        #region IDBSeting Members

        /// <summary>
        /// Windows authentication replaces the user and password pairs with "Integrated
        /// Security=true", giving for example "Persist Security Info=False;Integrated
        /// Security=true;Server=srv;Initial Catalog=db". "Initial Catalog" is left out entirely
        /// when the database box is empty.
        /// </summary>
        public string  GetConntectString()
        {
            StringBuilder stb=new StringBuilder(100);
            stb.Append("Persist Security Info=False;");
            if (ckUserW.Checked)
            {
                stb.Append("Integrated Security=true");
            }
            else
            {
                stb.Append("User ID=");
                stb.Append(txtUserID.Text);
                stb.Append(";Password=");
                stb.Append(txtPwd.Text);
            }
            stb.Append(";Server=");
            stb.Append(txtIP.Text);
            if(!string.IsNullOrEmpty(cboMsDataBases.Text)){

            stb.Append(";Initial Catalog=");
            stb.Append(cboMsDataBases.Text);
            }
            return  stb.ToString();
        }

        public void  SetConntectString(string connectionString)
        {
            string[] rcs = connectionString.Split(new char[] { ';' });
            foreach (string rc in rcs)
            {
                string[] ss = rc.Split(new char[] { '=' }, 2);
                // Keys are matched by substring, so "Initial Catalog" fills the database box and
                // "Persist Security Info" matches nothing. A "User" key selects SQL Server
                // authentication, and an "Integrated" key selects Windows authentication whatever
                // its value.
                if(ss[0].IndexOf("Server")>-1)
                {
                    txtIP.Text=ss[1];
                }
                else if(ss[0].IndexOf("Catalog")>-1)
                {
                    cboMsDataBases.Text=ss[1];
                }
                else if(ss[0].IndexOf("User")>-1)
                {
                    ckUseS.Checked=true;
                    txtUserID.Text=ss[1]; 
                }
                else if(ss[0].IndexOf("Password")>-1){
                    txtPwd.Text = ss[1]; 
                }
                else if(ss[0].IndexOf("Integrated")>-1)
                {
                    ckUserW.Checked=true;
                }
            }
        }

        public bool Check()
        {
            return true;
        }

        #endregion

        private void txtIP_TextChanged(object sender, EventArgs e)
        {
            sqlconnnchange = true;
        }

        private void txtUserID_TextChanged(object sender, EventArgs e)
        {
            sqlconnnchange = true;
        }

        private void txtPwd_TextChanged(object sender, EventArgs e)
        {
            sqlconnnchange = true;
        }

        private void cboMsDataBases_SelectedIndexChanged(object sender, EventArgs e)
        {
            sqlconnnchange = true;
        }

        /// <summary>
        /// Also runs when the user selects ckUseS, because that unchecks ckUserW. The user and
        /// password controls are enabled only for SQL Server authentication, which matches the
        /// designer's start state: ckUserW checked and those controls disabled.
        /// </summary>
        private void ckUserW_CheckedChanged(object sender, EventArgs e)
        {
            sqlconnnchange = true;
            if (ckUserW.Checked)
            {
                lbusername.Enabled = false;
                lbpasswd.Enabled = false;
                txtUserID.Enabled = false;
                txtPwd.Enabled = false;
            }
            else
            {
                lbusername.Enabled = true;
                lbpasswd.Enabled = true;
                txtUserID.Enabled = true;
                txtPwd.Enabled = true;
            }
        }

        private void cboMsDataBases_Enter(object sender, EventArgs e)
        {
            if (!sqlconnnchange) return; 
            IDataAccess mscont = DataAccessFactory.CreateDataAccess();

        }

        private void cboMsDataBases_Enter_1(object sender, EventArgs e)
        {
            if (!sqlconnnchange)
                return;
            // Writes the string built from the current fields into the shared
            // PersistenceProperty.ConnectionString before CreateDataAccess is called, replacing
            // whatever connection string was stored there.
            PersistenceProperty.ConnectionString = GetConntectString();//更改数据连接
            IDataAccess mscont = DataAccessFactory.CreateDataAccess();
            bool bl = mscont.IsUseful();
            // The list is emptied before the connection test, so a failed connection leaves no
            // stale database names.
            cboMsDataBases.Items.Clear();
            if (bl)
            {
                ArrayList alDatabases = mscont.GetDataBase();
                for(int i=0;i<alDatabases.Count;i++)
                {
                     cboMsDataBases.Items.Add(alDatabases[i]);
                }
            }
            else
            {
                MessageHelper.MessageError("连接失败:连接不上服务器!");
            }
            // Cleared on failure too, so leaving and re-entering the box neither retries nor
            // repeats the error until a watched field changes.
            sqlconnnchange = false;
            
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
            this.gcMSSqlServer = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ckUseS = new System.Windows.Forms.RadioButton();
            this.ckUserW = new System.Windows.Forms.RadioButton();
            this.lbpasswd = new System.Windows.Forms.Label();
            this.txtPwd = new System.Windows.Forms.TextBox();
            this.lbusername = new System.Windows.Forms.Label();
            this.txtUserID = new System.Windows.Forms.TextBox();
            this.cboMsDataBases = new System.Windows.Forms.ComboBox();
            this.labelControl7 = new System.Windows.Forms.Label();
            this.labelControl5 = new System.Windows.Forms.Label();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.gcMSSqlServer.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gcMSSqlServer
            // 
            this.gcMSSqlServer.Controls.Add(this.groupBox1);
            this.gcMSSqlServer.Controls.Add(this.cboMsDataBases);
            this.gcMSSqlServer.Controls.Add(this.labelControl7);
            this.gcMSSqlServer.Controls.Add(this.labelControl5);
            this.gcMSSqlServer.Controls.Add(this.txtIP);
            this.gcMSSqlServer.Location = new System.Drawing.Point(3, 3);
            this.gcMSSqlServer.Name = "gcMSSqlServer";
            this.gcMSSqlServer.Size = new System.Drawing.Size(325, 228);
            this.gcMSSqlServer.TabIndex = 2;
            this.gcMSSqlServer.TabStop = false;
            this.gcMSSqlServer.Text = "Microsoft SQL Server";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ckUseS);
            this.groupBox1.Controls.Add(this.ckUserW);
            this.groupBox1.Controls.Add(this.lbpasswd);
            this.groupBox1.Controls.Add(this.txtPwd);
            this.groupBox1.Controls.Add(this.lbusername);
            this.groupBox1.Controls.Add(this.txtUserID);
            this.groupBox1.Location = new System.Drawing.Point(8, 57);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(312, 122);
            this.groupBox1.TabIndex = 29;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "登录服务器";
            // 
            // ckUseS
            // 
            this.ckUseS.AutoSize = true;
            this.ckUseS.Location = new System.Drawing.Point(14, 42);
            this.ckUseS.Name = "ckUseS";
            this.ckUseS.Size = new System.Drawing.Size(155, 16);
            this.ckUseS.TabIndex = 28;
            this.ckUseS.Text = "使用SQL Server身份验证";
            this.ckUseS.UseVisualStyleBackColor = true;
            // 
            // ckUserW
            // 
            this.ckUserW.AutoSize = true;
            this.ckUserW.Checked = true;
            this.ckUserW.Location = new System.Drawing.Point(14, 20);
            this.ckUserW.Name = "ckUserW";
            this.ckUserW.Size = new System.Drawing.Size(137, 16);
            this.ckUserW.TabIndex = 27;
            this.ckUserW.TabStop = true;
            this.ckUserW.Text = "使用Windows身份验证";
            this.ckUserW.UseVisualStyleBackColor = true;
            this.ckUserW.CheckedChanged += new System.EventHandler(this.ckUserW_CheckedChanged);
            // 
            // lbpasswd
            // 
            this.lbpasswd.Enabled = false;
            this.lbpasswd.Location = new System.Drawing.Point(34, 91);
            this.lbpasswd.Name = "lbpasswd";
            this.lbpasswd.Size = new System.Drawing.Size(45, 14);
            this.lbpasswd.TabIndex = 11;
            this.lbpasswd.Text = "密码(&P):";
            // 
            // txtPwd
            // 
            this.txtPwd.Enabled = false;
            this.txtPwd.Location = new System.Drawing.Point(100, 87);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new System.Drawing.Size(194, 21);
            this.txtPwd.TabIndex = 1;
            this.txtPwd.TextChanged += new System.EventHandler(this.txtPwd_TextChanged);
            // 
            // lbusername
            // 
            this.lbusername.Enabled = false;
            this.lbusername.Location = new System.Drawing.Point(34, 64);
            this.lbusername.Name = "lbusername";
            this.lbusername.Size = new System.Drawing.Size(58, 14);
            this.lbusername.TabIndex = 9;
            this.lbusername.Text = "用户名(&U):";
            // 
            // txtUserID
            // 
            this.txtUserID.Enabled = false;
            this.txtUserID.Location = new System.Drawing.Point(100, 60);
            this.txtUserID.Name = "txtUserID";
            this.txtUserID.Size = new System.Drawing.Size(194, 21);
            this.txtUserID.TabIndex = 0;
            this.txtUserID.TextChanged += new System.EventHandler(this.txtUserID_TextChanged);
            // 
            // cboMsDataBases
            // 
            this.cboMsDataBases.Location = new System.Drawing.Point(75, 192);
            this.cboMsDataBases.Name = "cboMsDataBases";
            this.cboMsDataBases.Size = new System.Drawing.Size(245, 20);
            this.cboMsDataBases.TabIndex = 1;
            this.cboMsDataBases.SelectedIndexChanged += new System.EventHandler(this.cboMsDataBases_SelectedIndexChanged);
            this.cboMsDataBases.Enter += new System.EventHandler(this.cboMsDataBases_Enter_1);
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(8, 195);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(70, 14);
            this.labelControl7.TabIndex = 13;
            this.labelControl7.Text = "数据库名(&D):";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(8, 31);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(69, 14);
            this.labelControl5.TabIndex = 7;
            this.labelControl5.Text = "服务器名(&E):";
            // 
            // txtIP
            // 
            this.txtIP.Location = new System.Drawing.Point(83, 28);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(237, 21);
            this.txtIP.TabIndex = 0;
            this.txtIP.TextChanged += new System.EventHandler(this.txtIP_TextChanged);
            // 
            // UcMSServer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gcMSSqlServer);
            this.Name = "UcMSServer";
            this.Size = new System.Drawing.Size(334, 237);
            this.gcMSSqlServer.ResumeLayout(false);
            this.gcMSSqlServer.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
       
    }
}
