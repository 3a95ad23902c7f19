/*
 * Holds a fixed catalogue of the supported database kinds in one shared instance, each row giving
 * a display name, a description and its DatabaseType. GetAllDataTable hands the table out for
 * display, and GetDatabyName maps a chosen display name back to its DatabaseType.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace EvleRen.Data.Select
{
    public class DBconfigAdapter
    {
        /// <summary>
        /// Created when the class is first used; because the constructor is private, this is the
        /// only instance.
        /// </summary>
        public static DBconfigAdapter Instance = new DBconfigAdapter();

        private DataTable dtdis = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        private DBconfigAdapter()
        {
            Init();
        }

        /// <summary>
        /// Replaces the table with a new one on every call. A table obtained earlier from
        /// GetAllDataTable keeps its old rows and is no longer the one GetDatabyName searches. Rows
        /// are added in display order; only the Type column is typed, and the other two hold
        /// strings.
        /// </summary>
        public void Init()
        {
            dtdis = new DataTable();
            dtdis.Columns.Add("Name");
            dtdis.Columns.Add("Disp");
            dtdis.Columns.Add("Type", typeof(DatabaseType));
            DataRow dr = null;
            dr = dtdis.NewRow();
            dr[0] = "Microsoft SQL Server";
            dr[1] = "通过.Net Framework数据提供程序连接到 Microsoft SQL Server2000 或是 2005.";
            dr[2] = DatabaseType.MSSQLServer;
            dtdis.Rows.Add(dr);
            dr = dtdis.NewRow();
            dr[0] = "Microsoft Access 数据库文件";
            dr[1] = "通过OLE DB的.Net Framework数据提供程序连接到Microsoft Access 数据库文件.";
            dr[2] = DatabaseType.OleDBSupported;
            dtdis.Rows.Add(dr);
            dr = dtdis.NewRow();
            dr[0] = "IBM DB2 数据库";
            dr[1] = "通过IBM.DB.CONNECT数据提供程序连接到IBM DB2 数据库 9.2.";
            dr[2] = DatabaseType.DB2;
            dtdis.Rows.Add(dr);
            dr = dtdis.NewRow();
            dr[0] = "Oracle 数据库";
            dr[1] = "通过Oracle 数据提供程序连接到Oracle 数据库.";
            dr[2] = DatabaseType.Oracle;
            dtdis.Rows.Add(dr);
            dr = dtdis.NewRow();
            dr[0] = "SQLite 数据库";
            dr[1] = "通过数据提供程序SQLite.Data.dll 连接到SQLite 数据库.";
            dr[2] = DatabaseType.SQLite;
            dtdis.Rows.Add(dr);
            dr = dtdis.NewRow();
            dr[0] = "MySQL 数据库";
            dr[1] = "通过数据提供程序连接到MySQL 数据库.";
            dr[2] = DatabaseType.MySQL;
            dtdis.Rows.Add(dr);
        }



        /// <summary>
        /// 获取类型
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public DatabaseType GetDatabyName(string name)
        {
            // An empty name and an unknown name both fall back to MSSQLServer.
            if (string.IsNullOrEmpty(name))
                return DatabaseType.MSSQLServer;
            // Single quotes are doubled for the filter syntax, so O'Brien becomes 'O''Brien'.
            // DataTable comparisons ignore case by default, so "mysql 数据库" also matches its row.
            DataRow[] drs = dtdis.Select("Name = '" + name.Replace("'", "''") + "'");
            if (drs.Length == 0)
                return DatabaseType.MSSQLServer;
            // Column 2 is Type, cast back to DatabaseType. If several rows shared a name, the
            // first would win.
            return (DatabaseType)drs[0][2];
        }

        /// <summary>
        ///  获取静态数据
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllDataTable()
        {
            // Returns the live table rather than a copy, so any row a caller changes also changes
            // what GetDatabyName finds.
            return dtdis;
        }

    }
}
