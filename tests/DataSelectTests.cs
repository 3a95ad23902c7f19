using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using EvleRen.Data;
using EvleRen.Data.Select;
using EvleRen.Data.Select.Controls;
using Xunit;

namespace EvleRen.Tests
{
    /// <summary>
    /// The dialogs and their panels, shown for real on the display.
    /// </summary>
    public class DataSelectTests
    {
        /// <summary>
        /// Shows the form modally and runs shown once it is up; the form is closed after thirty
        /// seconds should the test leave it open (a failed SQL Server test connection takes 15).
        /// </summary>
        private static DialogResult ShowDialog(Form form, Action shown)
        {
            Timer start = new Timer();
            start.Interval = 100;
            start.Tick += delegate
            {
                start.Stop();
                Timer fallback = new Timer();
                fallback.Interval = 30000;
                fallback.Tick += delegate { fallback.Stop(); form.Close(); };
                fallback.Start();
                shown();
            };
            start.Start();
            return form.ShowDialog();
        }

        /// <summary>
        /// Closes every other form that opens over owner but FrmChangeDB (the message boxes), keeping
        /// their captions.
        /// </summary>
        private static List<string> CloseOthers(Form owner)
        {
            List<string> captions = new List<string>();
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                if (!owner.Visible)
                {
                    timer.Stop();
                    return;
                }
                foreach (Form open in new List<Form>(FormsOpen()))
                {
                    if (open != owner && !(open is FrmChangeDB))
                    {
                        captions.Add(open.Text);
                        open.Close();
                    }
                }
            };
            timer.Start();
            return captions;
        }

        private static IEnumerable<Form> FormsOpen()
        {
            foreach (Form form in Application.OpenForms)
            {
                yield return form;
            }
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Picks the type at index in the FrmChangeDB that opens next, and presses its OK.
        /// </summary>
        private static void ChooseType(int index)
        {
            Timer choose = new Timer();
            choose.Interval = 100;
            choose.Tick += delegate
            {
                foreach (Form open in FormsOpen())
                {
                    if (open is FrmChangeDB)
                    {
                        choose.Stop();
                        Find<ListBox>(open, "listDB").SelectedIndex = index;
                        Find<Button>(open, "btnOK").PerformClick();
                        return;
                    }
                }
            };
            choose.Start();
        }

        [Fact]
        public void FrmDBSet_ConnectsToTheGivenSQLiteFile()
        {
            using (TempFolder temp = new TempFolder())
            {
                string conn = "Data Source=" + temp.Combine("demo.db3");
                FrmDBSet frm = new FrmDBSet();
                frm.DefaultDBInfo = new DBInfo("SQLite 数据库", conn);
                bool sqliteShown = false, sqlServerShown = true;
                string panelConn = null;
                List<string> captions = CloseOthers(frm);
                DialogResult result = ShowDialog(frm, delegate
                {
                    sqliteShown = Find<UcSqlite>(frm, "gcSQLite").Visible;
                    sqlServerShown = Find<UcMSServer>(frm, "gcMSSqlServer").Visible;
                    panelConn = Find<UcSqlite>(frm, "gcSQLite").GetConntectString();
                    Find<Button>(frm, "btnConntest").PerformClick();
                    Find<Button>(frm, "btnOK").PerformClick();
                });
                Assert.True(sqliteShown);
                Assert.False(sqlServerShown);
                Assert.Equal(conn, panelConn);
                Assert.Equal(new[] { "系统提示" }, captions.ToArray());
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(DatabaseType.SQLite, PersistenceProperty.DatabaseType);
                Assert.Equal(conn, PersistenceProperty.ConnectionString);
                Assert.Equal("SQLite 数据库", frm.DefaultDBInfo.DbType);
                Assert.Equal(conn, frm.DefaultDBInfo.Dbconn);
            }
        }

        [Fact]
        public void FrmDBSet_StaysOpenWithAnErrorWhenTheFileCannotBeOpened()
        {
            FrmDBSet frm = new FrmDBSet();
            frm.DefaultDBInfo = new DBInfo("SQLite 数据库", "Data Source=/nonexistent-folder/x.db3");
            bool stillOpen = false;
            DialogResult afterConnect = DialogResult.Abort;
            List<string> captions = CloseOthers(frm);
            DialogResult result = ShowDialog(frm, delegate
            {
                Find<Button>(frm, "btnConntest").PerformClick();
                Find<Button>(frm, "btnOK").PerformClick();
                stillOpen = frm.Visible;
                afterConnect = frm.DialogResult;
                frm.Close();
            });
            Assert.True(stillOpen);
            Assert.Equal(DialogResult.None, afterConnect);
            Assert.Equal(new[] { "系统提示", "系统提示" }, captions.ToArray());
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Equal("Data Source=/nonexistent-folder/x.db3", frm.DefaultDBInfo.Dbconn);
        }

        [Fact]
        public void FrmDBSet_ShowsThePanelOfTheChosenType()
        {
            FrmDBSet frm = new FrmDBSet();
            frm.DefaultDBInfo = new DBInfo("SQLite 数据库", "Data Source=a.db3");
            bool mysqlShown = false, sqliteShown = true;
            string type = null, conn = null;
            ShowDialog(frm, delegate
            {
                ChooseType(5);
                Find<Button>(frm, "btnDBtypes").PerformClick();
                mysqlShown = Find<UcMySql>(frm, "gcMysql").Visible;
                sqliteShown = Find<UcSqlite>(frm, "gcSQLite").Visible;
                type = Find<TextBox>(frm, "txtDBtype").Text;
                conn = Find<TextBox>(frm, "txtConnect").Text;
                frm.Close();
            });
            Assert.True(mysqlShown);
            Assert.False(sqliteShown);
            Assert.Equal("MySQL 数据库", type);
            Assert.Equal("", conn);
            Assert.Equal(DatabaseType.MySQL, PersistenceProperty.DatabaseType);
        }

        [Fact]
        public void FrmDBSet_WithoutDBInfo_StartsOnSQLServerAndConnects()
        {
            using (TempFolder temp = new TempFolder())
            {
                PersistenceProperty.DatabaseType = DatabaseType.MySQL;
                FrmDBSet frm = new FrmDBSet();
                frm.DefaultDBInfo = null;
                DatabaseType tested = DatabaseType.MySQL;
                List<string> captions = CloseOthers(frm);
                DialogResult result = ShowDialog(frm, delegate
                {
                    Find<TextBox>(frm, "txtIP").Text = "127.0.0.1,1";
                    Find<Button>(frm, "btnConntest").PerformClick();
                    tested = PersistenceProperty.DatabaseType;
                    ChooseType(4);
                    Find<Button>(frm, "btnDBtypes").PerformClick();
                    Find<TextBox>(frm, "txtSQLiteDB").Text = temp.Combine("demo.db3");
                    Find<Button>(frm, "btnOK").PerformClick();
                });
                Assert.Equal(DatabaseType.MSSQLServer, tested);
                Assert.Equal(new[] { "系统提示" }, captions.ToArray());
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal("SQLite 数据库", frm.DefaultDBInfo.DbType);
                Assert.Equal("Data Source=" + temp.Combine("demo.db3"), frm.DefaultDBInfo.Dbconn);
            }
        }

        [Fact]
        public void FrmChangeDB_SelectsListsAndReturnsTheName()
        {
            FrmChangeDB frm = new FrmChangeDB();
            frm.SelectData = "Oracle 数据库";
            int index = -1, count = 0;
            string info = null;
            DialogResult result = ShowDialog(frm, delegate
            {
                index = Find<ListBox>(frm, "listDB").SelectedIndex;
                count = Find<ListBox>(frm, "listDB").Items.Count;
                info = Find<Label>(frm, "lbInfo").Text;
                Find<Button>(frm, "btnOK").PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(6, count);
            Assert.Equal(3, index);
            Assert.Equal("通过Oracle 数据提供程序连接到Oracle 数据库.", info);
            Assert.Equal("Oracle 数据库", frm.SelectData);

            // An unknown name selects nothing, and OK waits for a choice.
            frm = new FrmChangeDB();
            frm.SelectData = "Sybase";
            bool stillOpen = false;
            ShowDialog(frm, delegate
            {
                index = Find<ListBox>(frm, "listDB").SelectedIndex;
                Find<Button>(frm, "btnOK").PerformClick();
                stillOpen = frm.Visible && frm.DialogResult == DialogResult.None;
                Find<ListBox>(frm, "listDB").SelectedIndex = 4;
                Find<Button>(frm, "btnOK").PerformClick();
            });
            Assert.Equal(-1, index);
            Assert.True(stillOpen);
            Assert.Equal("SQLite 数据库", frm.SelectData);

            frm = new FrmChangeDB();
            Assert.Equal(DialogResult.Cancel, ShowDialog(frm, delegate
            {
                index = Find<ListBox>(frm, "listDB").SelectedIndex;
                Find<Button>(frm, "btnCancel").PerformClick();
            }));
            Assert.Equal(0, index);
        }

        [Fact]
        public void Panels_ConnectionStringToFieldsAndBack()
        {
            string[][] cases =
            {
                new[] { "sql", "Persist Security Info=False;User ID=sa;Password=pw;Server=srv;Initial Catalog=db1" },
                new[] { "sql", "Persist Security Info=False;Integrated Security=true;Server=srv;Initial Catalog=db1" },
                new[] { "sql", "Persist Security Info=False;Integrated Security=true;Server=srv" },
                new[] { "access", "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/data/a.mdb;User ID=Admin;Password=pw;" },
                new[] { "db2", "Database=d;User id=u;Password=p;Server=s" },
                new[] { "oracle", "Data Source=orcl;User ID=scott;Password=tiger;" },
                new[] { "mysql", "Server=127.0.0.1;Port=3307;Database=evleren;User Id=u;Password=p" },
                new[] { "sqlite", "Data Source=/data/a.db3" },
            };
            foreach (string[] c in cases)
            {
                IDBSeting panel = NewPanel(c[0]);
                panel.SetConntectString(c[1]);
                Assert.Equal(c[1], panel.GetConntectString());
            }

            // Windows authentication leaves the login out, the Access panel starts as Admin, and
            // keys the SQLite panel doesn't know are dropped.
            UcMSServer sql = new UcMSServer();
            sql.SetConntectString("User ID=sa;Password=pw;Server=srv;Integrated Security=SSPI");
            Assert.Equal("Persist Security Info=False;Integrated Security=true;Server=srv", sql.GetConntectString());
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=;User ID=Admin;Password=;", new UcMSAccess().GetConntectString());
            UcSqlite sqlite = new UcSqlite();
            sqlite.SetConntectString("Data Source=a.db3;Version=3");
            Assert.Equal("Data Source=a.db3", sqlite.GetConntectString());
        }

        private static IDBSeting NewPanel(string kind)
        {
            switch (kind)
            {
                case "sql": return new UcMSServer();
                case "access": return new UcMSAccess();
                case "db2": return new UcDB2();
                case "oracle": return new UcOracle();
                case "mysql": return new UcMySql();
                default: return new UcSqlite();
            }
        }

        [Fact]
        public void DBconfigAdapter_TypeByDisplayName()
        {
            DBconfigAdapter catalogue = DBconfigAdapter.Instance;
            Assert.Equal(6, catalogue.GetAllDataTable().Rows.Count);
            Assert.Equal(DatabaseType.SQLite, catalogue.GetDatabyName("SQLite 数据库"));
            Assert.Equal(DatabaseType.OleDBSupported, catalogue.GetDatabyName("Microsoft Access 数据库文件"));
            Assert.Equal(DatabaseType.DB2, catalogue.GetDatabyName("IBM DB2 数据库"));
            Assert.Equal(DatabaseType.MSSQLServer, catalogue.GetDatabyName("Sybase's"));
            Assert.Equal(DatabaseType.MSSQLServer, catalogue.GetDatabyName(""));
        }
    }
}
