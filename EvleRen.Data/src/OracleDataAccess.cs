/*
 * Runs SQL against Oracle through System.Data.OracleClient and reads table and column metadata
 * from the Oracle dictionary views. Every public operation takes its connection string from the
 * static PersistenceProperty and rewrites '@' markers to ':' with SLUtility.ReplacePrefix. It then
 * hands the command, connection and the caller's parameter collection to PrepareCommand, which
 * opens the connection and copies the parameters onto the command. Most methods own a fresh
 * connection inside a using block; ExecuteReader hands its connection to the returned reader, and
 * the transactional ExecuteNonQuery uses the caller's connection. GetColumns combines GetUserName,
 * ExecuteDataset and QuoteIdentifier to describe one table.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Xml;
using System.Collections;
using EvleRen.Data.Schema;

namespace EvleRen.Data
{
    #region OracleDataAccess Class

    /// <summary>
    /// Oracle 数据库访问类。
    /// </summary>
    public class OracleDataAccess : AbstractDataAccess
    {
        #region 构造函数

        /// <summary>
        /// 构造函数。
        /// </summary>
        public OracleDataAccess()
            : base()
        {
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="conn">连接对象。</param>
        public OracleDataAccess(OracleConnection conn)
            : base()
        {
        }

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="ConnectionString">连接字符串。</param>
        public OracleDataAccess(string ConnectionString)
            : base()
        {
            // PersistenceProperty.ConnectionString is static, so this replaces the connection
            // string for every instance and every other reader of PersistenceProperty, not only
            // for this object.
            PersistenceProperty.ConnectionString = ConnectionString;
        }
        #endregion

        #region 接口属性

        /// <summary>
        /// 数据库连接类型。
        /// </summary>
        public override DatabaseType DatabaseType
        {
            get
            {
                return DatabaseType.Oracle;
            }
        }

        /// <summary>
        /// 数据库连接对象。
        /// </summary>
        public override IDbConnection DbConnection
        {
            get
            {
                throw new Exception("过时");
                
            }
        }

        #endregion

        #region 接口方法

        /// <summary>
        /// 开始事务处理。
        /// </summary>
        /// <returns></returns>
        public override IDbTransaction CreateTransaction()
        {
            // The connection is opened here and not disposed, so it stays open for the life of the
            // returned transaction and can be reached through the transaction's Connection
            // property; whoever commits or rolls back must also close it.
            OracleConnection conn = new OracleConnection(PersistenceProperty.ConnectionString);
            conn.Open();
            return conn.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// 执行选择查询，返回无模式的数据流 DataReader 对象。
        /// </summary>
        /// <param name="commandType">SQL命令类型，StoredProcedure、TableDirect或Text。</param>
        /// <param name="commandText">SQL命令文本,或存储过程名称。</param>
        /// <param name="commandParameters">SQL命令参数集合。</param>
        /// <returns>DataReader 对象。</returns>
        public override IDataReader ExecuteReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // The connection is not in a using block because the returned reader must keep it
            // open; it is closed either by the reader or by the catch below on failure.
            OracleConnection conn = new OracleConnection(PersistenceProperty.ConnectionString);
            // "@name" markers are rewritten to the Oracle bind form ":name". Every "@" outside
            // string literals is replaced, not only parameter markers.
            if (commandText != null)
                commandText = SLUtility.ReplacePrefix(commandText, '@', ':');
            OracleCommand cmd = new OracleCommand();
            try
            {
                PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                // CommandBehavior.CloseConnection ties the connection to the reader, so the caller
                // must close or dispose the reader to release it.
                OracleDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return reader;
            }
            catch
            {
                // Without this, a failure in PrepareCommand or ExecuteReader would leave the
                // opened connection with no owner.
                conn.Close();
                throw;
            }
        }

        /// <summary>
        /// 执行查询，并返回查询结果集中的第一行第一列，忽略其他行或列。
        /// </summary>
        /// <param name="commandType">SQL命令类型，StoredProcedure、TableDirect或Text。</param>
        /// <param name="commandText">SQL命令文本,或存储过程名称。</param>
        /// <param name="commandParameters">SQL命令参数集合。</param>
        /// <returns>查询结果集中的第一行第一列。</returns>
        public override object ExecuteScalar(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // Unlike ExecuteReader, the result is fully read before returning, so the connection
            // can be disposed when the block exits.
            using (OracleConnection conn = new OracleConnection(PersistenceProperty.ConnectionString))
            {
                if (commandText != null)
                    commandText = SLUtility.ReplacePrefix(commandText, '@', ':');

                OracleCommand cmd = new OracleCommand();
                PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 执行Select操作，返回DataSet数据集。
        /// </summary>
        /// <returns>DataSet。</returns>
        public override DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataSet ds, string tableName)
        {
            using (OracleConnection conn = new OracleConnection(PersistenceProperty.ConnectionString))
            {
                if (commandText != null)
                    commandText = SLUtility.ReplacePrefix(commandText, '@', ':');
                OracleCommand cmd = new OracleCommand();
                PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                // A null or zero-length tableName fills with the adapter's default table names
                // ("Table", "Table1", ...); otherwise rows go to the named table, which is created
                // in ds if missing. ds is filled in place and returned, so it must not be null.
                if (tableName == null || tableName.Length < 1)

                    da.Fill(ds);
                else
                    da.Fill(ds, tableName);
                cmd.Parameters.Clear();
                return ds;

            }
        }

        /// <summary>
        /// 执行Select操作，将指定范围的记录填充到DataSet数据集。
        /// </summary>
        /// <param name="commandText">查询命令。</param>
        /// <param name="commandParameters">执行命令所使用的参数集合。</param>
        /// <returns>DataSet。</returns>
        public override DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds, int startRecord, int maxRecords, string tableName)
        {
            using (OracleConnection conn = new OracleConnection(PersistenceProperty.ConnectionString))
            {
                if (commandText != null)
                    commandText = SLUtility.ReplacePrefix(commandText, '@', ':');
                OracleCommand cmd = new OracleCommand();
                // This overload always runs text SQL; there is no commandType argument.
                PrepareCommand(cmd, conn, null, CommandType.Text, commandText, commandParameters);
                OracleDataAdapter da = new OracleDataAdapter(cmd);
                // Paging applies only with a non-blank tableName: a null, empty or whitespace-only
                // name loads every row and ignores startRecord and maxRecords. Blank here includes
                // whitespace, unlike the overload above, which tests only the length. With a name,
                // Fill skips startRecord rows and keeps up to maxRecords, so startRecord 20 and
                // maxRecords 10 load rows 21 to 30.
                if (tableName == null || tableName.Trim() == string.Empty)
                    da.Fill(ds);
                else
                    da.Fill(ds, startRecord, maxRecords, tableName);
                cmd.Parameters.Clear();
                return ds;
            }
        }

        /// <summary>
        /// 在指定事务中执行命令，返回受影响的行数。
        /// </summary>
        /// <returns>执行命令后受影响的行数。</returns>
        public override int ExecuteNonQuery(SingleTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // This overload runs on the transaction's connection and never opens or closes it.
            if (commandText != null)
                commandText = SLUtility.ReplacePrefix(commandText, '@', ':');
            OracleCommand cmd = new OracleCommand();
            // The casts throw InvalidCastException unless the SingleTransaction holds an
            // OracleConnection and an OracleTransaction.
            PrepareCommand(cmd, (OracleConnection)trans.Connection, (OracleTransaction)trans.Transaction, commandType, commandText, commandParameters);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 指定数据库连接串，执行命令，返回受影响的行数。
        /// </summary>
        /// <param name="commandType">SQL命令类型，StoredProcedure、TableDirect或Text。</param>
        /// <param name="commandText">SQL命令文本,或SQL数据集表名。</param>
        /// <param name="commandParameters">SQL命令参数集合。</param>
        /// <param name="row">数据库命令行，可为空引用。</param>
        /// <param name="sqlStruct">要执行的更新表结构。</param>
        /// <returns>执行命令后受影响的行数。</returns>
        public override int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataRow row, SqlStruct sqlStruct)
        {
            using (OracleConnection conn = new OracleConnection(PersistenceProperty.ConnectionString))
            {
                if (commandText != null)
                    commandText = SLUtility.ReplacePrefix(commandText, '@', ':');

                OracleCommand cmd = new OracleCommand();
                // Without sqlStruct, commandText runs as given. With it, commandText and
                // commandType are not used: parameters are built from row, and sqlStruct.SqlString
                // runs as text without passing through ReplacePrefix, so any markers in it are
                // sent unchanged.
                if (sqlStruct == null)
                {
                    PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                }
                else
                {
                    // This branch needs non-null commandParameters and row, and it appends to any
                    // parameters the caller already added.
                    for (int i = 0; i < sqlStruct.ParamFields.Length; i++)
                    {
                        // A ParamName whose second character is '_' (IndexOf returns 1), such as
                        // "o_ID", takes the row's Original version; every other name, including
                        // one with '_' elsewhere such as "ID_X", takes the current version.
                        if (sqlStruct.ParamFields[i].ParamName.IndexOf('_') != 1)
                        {
                            commandParameters.Add(sqlStruct.ParamFields[i].ParamName, row[sqlStruct.ParamFields[i].FieldName]);
                        }
                        else
                        {
                            commandParameters.Add(sqlStruct.ParamFields[i].ParamName, row[sqlStruct.ParamFields[i].FieldName, DataRowVersion.Original]);
                        }
                    }

                    PrepareCommand(cmd, conn, null, CommandType.Text, sqlStruct.SqlString, commandParameters);
                }
                int val = cmd.ExecuteNonQuery();
                // Output values are copied back by index, which lines up because PrepareCommand
                // added one command parameter per collection entry in the same order. This must
                // run before Parameters.Clear. Only parameters whose direction is exactly Output
                // are copied.
                for (int i = 0; i < cmd.Parameters.Count; i++)
                {
                    if (cmd.Parameters[i].Direction == ParameterDirection.Output)
                    {
                        commandParameters[i].Value = cmd.Parameters[i].Value;
                    }

                }
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 执行XML操作，不支持，返回空引用。
        /// </summary>
        /// <returns>空引用。</returns>
        public override XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            return null;
        }

        /// <summary>
        /// 预处理Sql命令和参数。
        /// </summary>
        /// <param name="cmd">SqlCommand</param>
        /// <param name="conn">SqlConnection</param>
        /// <param name="trans">SqlTransaction</param>
        /// <param name="commandType">CommandType</param>
        /// <param name="commandText">SqlCommand.CommandText</param>
        /// <param name="commandParameters">SqlCommand的参数集合</param>
        private void PrepareCommand(OracleCommand cmd, OracleConnection conn, OracleTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // A closed connection is opened here; one that is already open, such as a
            // transaction's, is used as is.
            if (conn.State != System.Data.ConnectionState.Open)
                conn.Open();
            cmd.CommandType = commandType;
            cmd.CommandText = commandText;
            cmd.Connection = conn;

            if (trans != null)
                cmd.Transaction = trans;

            // A null or empty collection leaves the command with no parameters.
            if (commandParameters != null)
            {
                if (commandParameters.Count > 0)
                {
                    for (int i = 0; i < commandParameters.Count; i++)
                    {
                        // A null value, or any value whose ToString() is empty such as "" or
                        // DBNull, is sent as DBNull.Value; the replacement is written back into
                        // the caller's collection.
                        if (commandParameters[i].Value == null || commandParameters[i].Value.ToString() == "")
                        {
                            commandParameters[i].Value = DBNull.Value;
                        }
                        // cmd.Parameters[i] points at the parameter just added only because every
                        // caller in this class passes a new OracleCommand with an empty
                        // collection; a reused command would shift the indexes.
                        cmd.Parameters.AddWithValue(commandParameters[i].ParameterName, commandParameters[i].Value);
                        cmd.Parameters[i].Direction = commandParameters[i].Direction;
                        // OracleType is set only when OrclType is a defined enum member; otherwise
                        // the type that AddWithValue inferred from the value stays.
                        if (Enum.IsDefined(typeof(OracleType), commandParameters[i].OrclType))
                            cmd.Parameters[i].OracleType = commandParameters[i].OrclType;
                    }
                }
            }
        }

        /// <summary>
        /// 获取指定架构集合的架构信息。
        /// </summary>
        /// <param name="collectionName">由数据源提供程序填充的架构集合名称。</param>
        /// <returns>包含表示指定架构集合中的架构数据表。</returns>
        public override DataTable GetSchema(string collectionName)
        {
            using (OracleConnection conn = new OracleConnection(PersistenceProperty.ConnectionString))
            {
                try
                {
                    conn.Open();
                    // The returned DataTable does not depend on the connection, so it stays usable
                    // after the using block disposes it.
                    return conn.GetSchema(collectionName);
                }
                catch
                {
                    conn.Close();
                    throw;
                }
            }
        }

        /// <summary>
        /// 获取数据表集合。
        /// </summary>
        /// <returns>ArrayList</returns>
        public override ArrayList GetTables()
        {
            ArrayList tableCollection = null;
            DataSet ds = null;

            QueryParameterCollection parameters = new QueryParameterCollection();
            parameters.Add("owner", GetUserName());
            // The literal already uses the ':owner' bind form, which ReplacePrefix leaves as is.
            // An empty user name is turned into DBNull by PrepareCommand, and owner = NULL matches
            // no row, so the list comes back empty.
            ds = this.ExecuteDataset(CommandType.Text, "select Table_name from all_tables where owner=:owner", parameters, new DataSet(), null);
            tableCollection = new ArrayList();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // Oracle folds the unquoted Table_name in the query to TABLE_NAME, which is the
                // column name read here.
                tableCollection.Add(row["TABLE_NAME"].ToString());
            }
            return tableCollection;
        }

        /// <summary>
        /// 获取用户名
        /// </summary>
        private string GetUserName()
        {
            try
            {
                string connstr = PersistenceProperty.ConnectionString;
                // The match is case-sensitive on "User ID=", and the value runs to the next ';' or
                // the end. For example, "Data Source=x;User ID=scott;Password=p" yields "SCOTT".
                // Any exception returns string.Empty.
                int strStart = connstr.IndexOf("User ID=");
                // 8 is the length of "User ID=".
                strStart = strStart + 8;
                int strEnd = connstr.IndexOf(";", strStart);
                if (strEnd < 0)
                    strEnd = connstr.Length;
                string userName = connstr.Substring(strStart, strEnd - strStart);
                return userName.ToUpper();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取数据库名称集合。
        /// </summary>
        /// <returns>database's name list。</returns>
        public override ArrayList GetDataBase()
        {
            // Always an empty list for Oracle.
            ArrayList datatableCollection = new ArrayList();
            return datatableCollection;
        }

        /// <summary>
        /// Builds a TableMember from three queries: primary-key columns from all_cons_columns
        /// joined to all_constraints with type 'P', column metadata from all_tab_columns, and a
        /// zero-row select on the table itself to learn each column's .NET type.
        /// </summary>
        public override TableMember GetColumns(string tablename)
        {
            TableMember table = new TableMember();
            KeyArrayList myKeyCollection = new KeyArrayList();
            FieldArrayList myFieldCollection = new FieldArrayList();
            ArrayList PKey = new ArrayList();

            DataSet ds;
            DataRowCollection rows;

            string sql = "";
            DataSet dsFieldType = null;

            #region 获取主键

            sql = "SELECT a.table_name,a.column_name FROM all_cons_columns a, all_constraints b WHERE a.owner = b.owner AND a.constraint_name = b.constraint_name  AND a.table_name = b.table_name AND b.constraint_type = 'P' and a.owner = :owner and a.table_name=:tableName";
            QueryParameterCollection keyParameters = new QueryParameterCollection();
            keyParameters.Add("owner", GetUserName());
            // tablename is compared exactly with the dictionary's stored name, which Oracle keeps
            // in upper case for unquoted tables, so "emp" finds nothing where "EMP" does.
            keyParameters.Add("tableName", tablename);
            ds = ExecuteDataset(CommandType.Text, sql, keyParameters, new DataSet(), null);
            rows = ds.Tables[0].Rows;
            foreach (DataRow row in rows)
            {
                Key myKey = new Key();
                myKey.Name = row["COLUMN_NAME"].ToString();
                PKey.Add(myKey.Name);
                myKeyCollection.Add(myKey);
            }

            #endregion

            sql = "select NULLABLE,COLUMN_ID,column_name,data_type,data_length,data_default" +
                " from all_tab_columns where owner=:owner and table_name=:tableName";

            QueryParameterCollection columnParameters = new QueryParameterCollection();
            columnParameters.Add("owner", GetUserName());
            columnParameters.Add("tableName", tablename);
            ds = ExecuteDataset(CommandType.Text, sql, columnParameters, new DataSet(), null);
            rows = ds.Tables[0].Rows;
            dsFieldType = new DataSet();
            // The zero-row select runs only when the dictionary returned columns; with none, the
            // loop below never reads dsFieldType, so the empty DataSet is enough.
            if (rows.Count > 0)
                dsFieldType = ExecuteDataset("select * from " + QuoteIdentifier(tablename) + " where 1=2", "Table");

            #region 获取字段信息

            foreach (DataRow row in rows)
            {
                Fieldex field = new Fieldex();

                field.Name = row["COLUMN_NAME"].ToString();
                field.DataType = row["DATA_TYPE"].ToString();

                // CSType is the full .NET type name of the column with the same name, such as
                // "System.String"; if no column name matches exactly, CSType keeps the Fieldex
                // default.
                foreach (DataColumn col in dsFieldType.Tables[0].Columns)
                {
                    if (col.ColumnName == row["COLUMN_NAME"].ToString())
                        field.CSType = col.DataType.ToString();
                }

                int idx = PKey.IndexOf(field.Name);
                // Primary-key columns are marked not updatable; the other columns keep the Fieldex
                // default.
                if (idx >= 0)
                    field.Update = false;

                field.Parent = tablename;
                field.Length = Convert.ToInt32(row["DATA_LENGTH"]);
                // A NULL DATA_DEFAULT comes back as DBNull, whose ToString() is "", so such
                // columns get an empty default.
                field.DefaultValue = row["DATA_DEFAULT"].ToString();

                // all_tab_columns reports 'Y' or 'N'; only 'N' changes IsNull, so nullable columns
                // keep the Fieldex default.
                if (row["NULLABLE"].ToString() == "N")
                    field.IsNull = false;

                field.Ordinal = Convert.ToInt32(row["COLUMN_ID"]);

                myFieldCollection.Add(field);
            }

            #endregion

            table.Keys = myKeyCollection;
            table.Fields = myFieldCollection;
            return table;

        }

        /// <summary>
        /// 将表名格式化为带引号的 Oracle 标识符。
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in double quotes and doubles any quote inside it, so EMP becomes
            // "EMP" and a"b becomes "a""b", and the name cannot end the identifier early.
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// 检测数据库是否可用。
        /// </summary>
        /// <returns>数据库是否可用。</returns>
        public override bool IsUseful()
        {
            using (OracleConnection conn = new OracleConnection(PersistenceProperty.ConnectionString))
            {
                try
                {
                    // Opening is the whole check: true on success, false for any exception, and
                    // finally closes the connection in both cases.
                    conn.Open();
                    return true;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    conn.Close();
                }
            }

        }

        #endregion
    }
    #endregion
}
