/*
 * A settings panel for a SQLite database file. It turns the file path in its text box into a
 * connection string of the form Data Source=<path>, and can also read such a string back into the
 * text box. The browse button fills the same text box from a file dialog.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace EvleRen.Data.Select.Controls
{
    public  partial class UcSqlite : UserControl, IDBSeting
    {
        public UcSqlite()
        {
            InitializeComponent();

        }

        public string GetConntectString()
        {
            StringBuilder sbConnectString = new StringBuilder(100);
            sbConnectString.Append("Data Source=");
            sbConnectString.Append(txtSQLiteDB.Text);

            return sbConnectString.ToString();
        }

        /// <summary>
        /// The string is split at each semicolon, and each part is split only at its first '='.
        /// This keeps a value that itself contains '=' in one piece. For example, "Data
        /// Source=C:\a.db3;Version=3" puts "C:\a.db3" in the text box. Any key containing "Data"
        /// sets the text box, so a later matching part overwrites an earlier one.
        /// </summary>
        public void SetConntectString(string connectionString)
        {
            string connectstr = connectionString;
            string[] strArrayTemp = connectstr.Split(';');
            for (int i = 0; i < strArrayTemp.Length; i++)
            {
                string strTemp = strArrayTemp[i];
                string[] strAll = strTemp.Split(new char[] { '=' }, 2);

                if (strAll[0].IndexOf("Data")>-1)  txtSQLiteDB.Text = strAll[1];
            }            

        }

         private void btnSQLite_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Filter = @"SQLite 数据库(*.db3)|*.db3|所有文件(*.*)|*.*";
            openFileDialog1.RestoreDirectory = true;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                txtSQLiteDB.Text = openFileDialog1.FileName;
            }
            openFileDialog1.Dispose();
        }

        /// <summary>
        /// The result is always true, so FrmDBSet's OK handler goes straight on to the connection
        /// check for this panel.
        /// </summary>
        public bool Check()
        {
            return true;
        }
    }
}
