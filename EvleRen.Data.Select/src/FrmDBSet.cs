/*
 * A connection dialog with one settings panel per database type, all moved to the SQL Server
 * panel's position so that only the visible one shows. On Load, the type named in DefaultDBInfo
 * chooses the panel, and FrmChangeDB can switch it later. The visible panel, held in CurrDbseting,
 * builds the connection string. Both testing and OK write the type and string into
 * PersistenceProperty before asking DataAccessFactory for an accessor and calling IsUseful. Only a
 * connection that passes that check on OK updates DefaultDBInfo and closes the dialog.
 */
using System;
using System.Windows.Forms;
using System.Data;
using EvleRen.Common;

namespace EvleRen.Data.Select 
{
    public partial class FrmDBSet : Form
    {
        /// <summary>
        /// Shown as the type name only when DefaultDBInfo is null at Load.
        /// </summary>
        private string defaultDataType = "Microsoft SQL Server";
        /// <summary>
        /// Starts as SQL Server with an empty connection string, so Load shows the SQL Server panel
        /// unless the caller replaces this value.
        /// </summary>
        private DBInfo _DBinfo = new DBInfo("Microsoft SQL Server", "");
        private bool sqlconnnchange = true;

        /// <summary>
        /// Starts as SQL Server, matching the panel Init shows. Each later change is copied into
        /// PersistenceProperty.DatabaseType.
        /// </summary>
        private DatabaseType currentdatabasetype = DatabaseType.MSSQLServer;

        /// <summary>
        /// Init starts it on the SQL Server panel and ShowPanel changes it. It is the panel whose
        /// connection string is read and written.
        /// </summary>
        private IDBSeting CurrDbseting;

        public DBInfo DefaultDBInfo
        {
            get { return _DBinfo; }
            set { _DBinfo = value; }
        }

        public string DefaultDataTypeInfo
        {
            get { return defaultDataType; }
            set { defaultDataType = value;
            }
        }
        public FrmDBSet()
        {
            InitializeComponent();
            // Init runs in the constructor, before the caller can set DefaultDBInfo. Load then
            // applies whatever value was set.
            Init();
       
        }


        private void FrmDBSet_Load(object sender, EventArgs e)
        {
            Show(_DBinfo);
        }

        private void Init()
        {
            // Stacking every panel on the SQL Server panel's location first lets ShowPanel switch
            // panels by visibility alone.
            AllPance_Location();
            AllPance_Visible_False();
            gcMSSqlServer.Visible = true;
            CurrDbseting = gcMSSqlServer;

            // The second assignment replaces the first, so the form opens at 350x399, the size
            // ShowPanel uses for SQL Server.
            ClientSize = new System.Drawing.Size(350, 333);
            this.ClientSize = new System.Drawing.Size(350, 399);
        }

        /// <summary>
        /// With null, the type text is set, and the SQL Server panel shown by Init stays visible
        /// with its database type.
        /// </summary>
        private void Show(DBInfo dbinfo)
        {
            if (dbinfo == null)
            {
                txtDBtype.Text = defaultDataType;
                PersistenceProperty.DatabaseType = currentdatabasetype;
            }
            else
            {
                // ShowPanel must run before SetConntectString because it sets CurrDbseting.
                // Otherwise the string would be written to the previously chosen panel.
                currentdatabasetype = DBconfigAdapter.Instance.GetDatabyName(dbinfo.DbType);
                ShowPanel(currentdatabasetype);
                PersistenceProperty.DatabaseType = currentdatabasetype;
                PersistenceProperty.ConnectionString = dbinfo.Dbconn;
                txtDBtype.Text = dbinfo.DbType;
                CurrDbseting.SetConntectString(dbinfo.Dbconn);
                txtConnect.Text = dbinfo.Dbconn;

            }
        }
        private void AllPance_Location()
        {
            gcorc.Location = gcMSSqlServer.Location;
            gcOLEDB.Location = gcMSSqlServer.Location;
            gcDB2.Location = gcMSSqlServer.Location;
            gcSQLite.Location = gcMSSqlServer.Location;
            gcMysql.Location = gcMSSqlServer.Location;
        }

        private void AllPance_Visible_False()
        {
            gcMSSqlServer.Visible = false;
            gcOLEDB.Visible = false;
            gcorc.Visible = false;
            gcDB2.Visible = false;
            gcSQLite.Visible = false;
            gcMysql.Visible = false;
        }

        private void btnDBtypes_Click(object sender, EventArgs e)
        {
            FrmChangeDB fcdb = new FrmChangeDB();
            // The current type name preselects the list entry. After OK, the chosen name goes
            // through GetDatabyName to pick the panel. The connection text is cleared because it
            // belonged to the previous type, but the new panel's own fields are left as they were.
            fcdb.SelectData = txtDBtype.Text;
            if (fcdb.ShowDialog() == DialogResult.OK)
            {
                txtDBtype.Text =fcdb.SelectData;
                currentdatabasetype = DBconfigAdapter.Instance.GetDatabyName(fcdb.SelectData);
                PersistenceProperty.DatabaseType = currentdatabasetype;
                txtConnect.Text = string.Empty;
                ShowPanel(currentdatabasetype);
            }
            fcdb.Dispose();
        } 

        private void ShowPanel(DatabaseType dtype)
        {
            AllPance_Visible_False();
            // The SQL Server panel is taller, so the form is 399 high for it and 333 for every
            // other type. A type with no case leaves all panels hidden and CurrDbseting unchanged.
            switch (dtype)
            {
                case DatabaseType.MSSQLServer:
                    gcMSSqlServer.Visible = true;
                    ClientSize = new System.Drawing.Size(350, 399);
                    CurrDbseting = gcMSSqlServer;
                    break;
                case DatabaseType.OleDBSupported:
                    gcOLEDB.Visible = true;
                    ClientSize = new System.Drawing.Size(350, 333);
                    CurrDbseting = gcOLEDB;

                    break;
                case DatabaseType.DB2:
                    gcDB2.Visible = true;
                    ClientSize = new System.Drawing.Size(350, 333);
                    CurrDbseting = gcDB2;

                    break;
                case DatabaseType.Oracle:
                    gcorc.Visible = true;
                    ClientSize = new System.Drawing.Size(350, 333);
                    CurrDbseting = gcorc;
                    break;
                case DatabaseType.SQLite:
                    gcSQLite.Visible = true;
                    ClientSize = new System.Drawing.Size(350, 333);
                    CurrDbseting = gcSQLite;
                    break;
                case DatabaseType.MySQL:
                    gcMysql.Visible = true;
                    ClientSize = new System.Drawing.Size(350, 333);
                    CurrDbseting = gcMysql;

                    break;
            }
        }



        private void Conntest_Click(object sender, EventArgs e)
        {
            // Unlike OK, the test skips the panel's Check and leaves DefaultDBInfo alone. The
            // tested string still stays in PersistenceProperty afterwards.
            txtConnect.Text = CurrDbseting.GetConntectString();
            PersistenceProperty.ConnectionString = txtConnect.Text;
            IDataAccess da = DataAccessFactory.CreateDataAccess();
            if (!da.IsUseful())
            {
                MessageHelper.MessageError("连接失败:连接不上服务器", "系统提示");
                return;
            }
            MessageHelper.MessageInfo("测试连接成功");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Check runs first so that an invalid panel stops before any connection attempt. The
            // dialog stays open in every failure case.
            bool result =CurrDbseting.Check();
            if (!result) return;
            txtConnect.Text = CurrDbseting.GetConntectString();
            PersistenceProperty.ConnectionString = txtConnect.Text;
            IDataAccess da = DataAccessFactory.CreateDataAccess();
            result = da.IsUseful();
            if (!result)
            {
                MessageHelper.MessageError("连接错误:连接不上服务器!");
            }
            else
            {
                 // DefaultDBInfo changes, or is made when the caller gave none, only after a
                 // successful connection. Setting DialogResult then closes the modal dialog.
                if (_DBinfo == null)
                    _DBinfo = new DBInfo(txtDBtype.Text, txtConnect.Text);
                 _DBinfo.Dbconn = txtConnect.Text;
                _DBinfo.DbType = txtDBtype.Text;
                DialogResult = DialogResult.OK;
            }
        }

        private void SetDbInfos(DBInfo dbinfo)
        {
            // Performs the same steps as Show's non-null branch. A null DBInfo changes nothing.
            if (dbinfo == null)  return;
 
           
                currentdatabasetype = DBconfigAdapter.Instance.GetDatabyName(dbinfo.DbType);
                ShowPanel(currentdatabasetype);
                PersistenceProperty.DatabaseType = currentdatabasetype;
                PersistenceProperty.ConnectionString = dbinfo.Dbconn;
                txtDBtype.Text = dbinfo.DbType;
                CurrDbseting.SetConntectString(dbinfo.Dbconn);
                txtConnect.Text = dbinfo.Dbconn;
            
        }
    } 
}
