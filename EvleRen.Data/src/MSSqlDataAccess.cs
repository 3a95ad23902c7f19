/*
 * Implements the SQL Server side of the data-access layer. Most query methods open their own
 * SqlConnection from PersistenceProperty.ConnectionString, build the command through
 * PrepareCommand, run it and dispose the connection. There are two exceptions: ExecuteReader's
 * connection lives until the returned reader is closed, and the transaction overload borrows the
 * open connection of a transaction made by CreateTransaction. PrepareCommand is the shared step:
 * it opens the connection if needed, turns ':' placeholders into '@' and copies the
 * QueryParameterCollection onto the command in order. The schema methods read tables through
 * sp_tables, columns through sp_pkeys and sp_columns, and databases through sysdatabases. IsUseful
 * only reports whether a connection can be opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using EvleRen.Data.Schema;
using System.Xml;
using System.Xml.XPath;

namespace EvleRen.Data
{
    /// <summary>
    /// Summary description for MSSqlDataAccess
    /// </summary>
    public class MSSqlDataAccess : AbstractDataAccess
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public MSSqlDataAccess()
        {
        }
        
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="conn">数据库连接对象</param>
        public MSSqlDataAccess(SqlConnection conn)
        {
        }
        
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="connectionString">数据库连接</param>
        public MSSqlDataAccess(string connectionString)
        {
            // Of the three constructors, only this one stores a connection string; it goes into
            // PersistenceProperty, where the methods below read it each time they open a
            // connection.
            PersistenceProperty.ConnectionString = connectionString;
        }
        #endregion

        #region Property
        /// <summary>
        /// 数据库访问类型
        /// </summary>
        public override DatabaseType DatabaseType
        {
            get { return DatabaseType.MSSQLServer; }
        }

        public override IDbConnection DbConnection
        {
            get { return null; }
        }
        #endregion

        #region IAbstractDataAccess 成员
        /// <summary>
        /// 创建一个单事务方法
        /// </summary>
        /// <returns></returns>
        public override IDbTransaction CreateTransaction()
        {
            // The connection opened here is not disposed by this class; it stays open with the
            // returned transaction and is reached later through its Connection property, so
            // whoever commits or rolls back must also close it.
            SqlConnection conn = new SqlConnection(PersistenceProperty.ConnectionString);
            conn.Open();
            return conn.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// 执行sql语句
        /// </summary>
        /// <param name="commandType">sql语句类型</param>
        /// <param name="commandText">sql语句</param>
        /// <param name="commandParameters">参数</param>
        /// <param name="row">datarow</param>
        /// <returns></returns>
        public override int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataRow row, SqlStruct sqlStruct)
        {
            using (SqlConnection conn = new SqlConnection(PersistenceProperty.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand();
                int val;
                // Without a SqlStruct the caller's command type, text and parameters run as given,
                // and row is not read.
                if (sqlStruct==null)
                {
                    PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                }
                else
                {
                    // With a SqlStruct, one parameter per ParamFields entry is appended to
                    // commandParameters, so that collection must not be null; each value is taken
                    // from the named column of row, and SqlString then runs as plain text in place
                    // of commandText.
                    for (int i = 0; i < sqlStruct.ParamFields.Length; i++)
                    {
                        // IndexOf('_') == 1 means the second character is an underscore, as in
                        // ':_id', and then the row's Original version is bound, which exists only
                        // for rows that have one (an Added row does not); a name like ':id' binds
                        // the current value.
                        if(sqlStruct.ParamFields[i].ParamName.IndexOf('_')!=1)
                            commandParameters.Add(sqlStruct.ParamFields[i].ParamName, row[sqlStruct.ParamFields[i].FieldName]);
                        else
                            commandParameters.Add(sqlStruct.ParamFields[i].ParamName, row[sqlStruct.ParamFields[i].FieldName, DataRowVersion.Original]);
                    }
                    PrepareCommand(cmd, conn, null, CommandType.Text, sqlStruct.SqlString, commandParameters);
                }
                // The connection was opened inside PrepareCommand, so it is open here; it is
                // closed when the using block disposes it.
                val = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        ///  单事务模式 执行SQL Statements
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public override int ExecuteNonQuery(SingleTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            SqlCommand cmd = new SqlCommand();
            // Both casts require trans to wrap a SqlConnection and SqlTransaction, such as one
            // from CreateTransaction; the connection is left open because the transaction keeps
            // using it.
            PrepareCommand(cmd, ((SqlConnection)trans.Connection), (SqlTransaction)trans.Transaction, 
                commandType, commandText, commandParameters);
            
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 执行查询填充数据集
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <param name="ds"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters, 
            DataSet ds, string tableName)
        {
            using (SqlConnection conn = new SqlConnection(PersistenceProperty.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                // A null or empty tableName lets Fill name the tables itself, starting with
                // "Table"; otherwise the result goes into a table named tableName.
                if (tableName == null || tableName.Length< 1 )
                    da.Fill(ds);
                else
                    da.Fill(ds, tableName);
                cmd.Parameters.Clear();
                return ds;
            }
        }

        /// <summary>
        /// 执行DataSet查询数据集,是TOP(p_EndRecord)的查询,用于分页查询
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <param name="ds"></param>
        /// <param name="startRecord"></param>
        /// <param name="maxRecords"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds,
            int startRecord, int maxRecords, string tableName)
        {
            using (SqlConnection conn = new SqlConnection(PersistenceProperty.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(cmd, conn, null, CommandType.Text, commandText, commandParameters);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                // Paging happens in the adapter, not in SQL: the whole query runs, and Fill skips
                // startRecord rows and keeps up to maxRecords, so 20 and 10 keep the 21st to 30th
                // rows. Without a table name, the paging arguments are ignored and every row is
                // loaded.
                if (tableName == null || tableName.Trim() == string.Empty)
                    da.Fill(ds);
                else
                    da.Fill(ds, startRecord, maxRecords, tableName);
                cmd.Parameters.Clear();
                return ds;
            }
        }

        /// <summary>
        /// 执行SqlDataReader  连接关闭.
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public override IDataReader ExecuteReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // The connection is not in a using block because it must outlive this method:
            // CloseConnection ties it to the reader, so the connection closes only when the caller
            // closes the returned reader.
            SqlConnection conn = new SqlConnection(PersistenceProperty.ConnectionString);
            SqlCommand cmd = new SqlCommand();

            try
            {
                PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                SqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
                return rdr;
            }
            catch
            {
                // If preparing or executing fails, no reader owns the connection, so it is closed
                // here before the exception is rethrown.
                conn.Close();
                throw;
            }
        }

        /// <summary>
        ///  执行方法返回第一行第一列的SQL Statements.
        /// </summary>
        /// <param name="commandType">命令类型</param>
        /// <param name="commandText">sql语句</param>
        /// <param name="commandParameters">参数</param>
        /// <returns>返回第一行第一列的数据</returns>
        public override object ExecuteScalar(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(PersistenceProperty.ConnectionString))
            {
                SqlCommand cmd = new SqlCommand();
                PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                // ExecuteScalar gives the first column of the first row: null when there are no
                // rows and DBNull when that value is NULL.
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 执行Xml并返回xmlreader
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public override XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // The connection is managed by hand rather than by a using block; it is closed after
            // the XML is copied and again in the catch.
            SqlConnection conn = new SqlConnection(PersistenceProperty.ConnectionString);
            SqlCommand cmd = new SqlCommand();
            try
            {
                PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                // The result is read into memory so that the connection can be closed here; the
                // caller gets a reader over that copy.
                XmlReader rdr = cmd.ExecuteXmlReader();
                cmd.Parameters.Clear();
                XPathDocument doc = new XPathDocument(rdr);
                rdr.Close();
                conn.Close();
                return doc.CreateNavigator().ReadSubtree();
            }
            catch
            {
                conn.Close();
                throw;
            }
        }

        /// <summary>
        /// 构造执行的Command对象
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        private void PrepareCommand(SqlCommand cmd, SqlConnection conn, SqlTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // Opening only when the connection is not already open lets the transaction overload
            // pass its live connection, while the other callers pass a new, closed one.
            if (conn.State != ConnectionState.Open)
                conn.Open();
            // Every colon outside string literals becomes "@", so ":name" placeholders work as SQL
            // Server parameters.
            commandText = SLUtility.ReplacePrefix(commandText, ':', '@');
            cmd.CommandType = commandType;
            cmd.CommandText = commandText;
            cmd.Connection = conn;
            if (trans != null)
                cmd.Transaction = trans;

            if (commandParameters != null && commandParameters.Count > 0)
            {
                for (int i = 0; i < commandParameters.Count; i++)
                {
                    cmd.Parameters.AddWithValue(commandParameters[i].ParameterName, commandParameters[i].Value);
                    // Direction is set by index, which works because AddWithValue appends at
                    // position i, so cmd.Parameters[i] is the parameter just added; AddWithValue
                    // infers the SQL type from the value.
                    cmd.Parameters[i].Direction = commandParameters[i].Direction;
                }
            }
        }

        /// <summary>
        /// 获取数据库架构信息
        /// </summary>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public override DataTable GetSchema(string collectionName)
        {
            using (SqlConnection conn = new SqlConnection(PersistenceProperty.ConnectionString))
            {
                try
                {
                    conn.Open();
                    // collectionName goes straight to SqlConnection.GetSchema, for example
                    // "Tables" or "Columns"; the returned DataTable is in memory and stays usable
                    // after the connection is disposed.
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
        /// 获取数据库的表格名称
        /// </summary>
        /// <returns></returns>
        public override ArrayList GetTables()
        {
            ArrayList tmpList = null;
            DataSet ds = null;
            // sp_tables lists tables, views and system tables; keeping only rows whose TABLE_TYPE
            // is "TABLE" also drops views.
            ds = base.ExecuteDataset(CommandType.StoredProcedure, "sp_tables");
            tmpList = new ArrayList();
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                if (row["TABLE_TYPE"].ToString() == "TABLE")///去除系统表
                {
                    tmpList.Add(row["TABLE_NAME"].ToString());
                }
            }
            return tmpList;
        }

        /// <summary>
        /// 获取数据库
        /// </summary>
        /// <returns></returns>
        public override ArrayList GetDataBase()
        {
            ArrayList result = new ArrayList();
            // sysdatabases lists every database on the server, including system ones such as
            // master.
            string commandText = "select name from master.dbo.sysdatabases ";
            IDataReader dr = base.ExecuteReader(commandText);
            while (dr.Read())
            {
                result.Add(dr["name"].ToString());
            }
            dr.Close();
            return result;
        }

        /// <summary>
        /// 获取表格的所有列信息
        /// </summary>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public override TableMember GetColumns(string tablename)
        {
            TableMember tableMember = new TableMember();
            DataSet ds;
            DataRowCollection dc;
            KeyArrayList keyList = new KeyArrayList();
            FieldArrayList fieldList = new FieldArrayList();
            ArrayList pkNames = new ArrayList();
            DataSet ds2 = null;
            QueryParameterCollection keyParas = new QueryParameterCollection(1);
            keyParas.Add(new QueryParameter("@table_name", tablename));
            // sp_pkeys yields one row per primary-key column; each name goes into keyList for the
            // result, and into pkNames and dict for the lookups in the column loop below.
            ds= base.ExecuteDataset(CommandType.StoredProcedure,"sp_pkeys", keyParas);
            dc = ds.Tables[0].Rows;
            IDictionary dict = new Dictionary<string, string>();
            Key key;
            foreach (DataRow row in dc)
            {
                key = new Key();
                key.Name = row["COLUMN_NAME"].ToString();
                pkNames.Add(key.Name);
                keyList.Add(key);
                dict.Add(key.Name, "");
            }

            // The same parameter collection is reused for sp_columns, so it is cleared and
            // refilled with the table name.
            keyParas.Clear();
            keyParas.Add(new QueryParameter("@table_name", tablename));
            dc= base.ExecuteDataset(CommandType.StoredProcedure,"sp_columns",keyParas).Tables[0].Rows;

            // Doubling ']' keeps the name a single bracketed identifier; for example, a]b becomes
            // [a]]b].
            string quotedName = tablename == null ? null : tablename.Replace("]", "]]");
            // "where 1=2" never matches, so ds2 gets only the column layout, with no rows.
            ds2 = base.ExecuteDataset("select * from [" + quotedName + "] where 1=2", "Table");
            {
                int pos;
                foreach (DataRow row in dc)
                {
                    Fieldex field = new Fieldex();
                    field.Name = row["COLUMN_NAME"].ToString();
                    string type = row["TYPE_NAME"].ToString();
                    // sp_columns reports identity columns with a suffixed type name such as "int
                    // identity"; the first word becomes DataType and the field is marked as
                    // identity.
                    if (type.IndexOf(' ') > 0)
                    {
                        field.DataType = type.Split(' ')[0];
                        field.IsIdentity = true;
                    }
                    else
                        field.DataType = type;
                    if (dict.Contains(field.Name))
                        field.IsPrimary = true;
                    foreach (DataColumn column in ds2.Tables[0].Columns)
                    {
                        if (column.ColumnName == row["COLUMN_NAME"].ToString())
                        {
                            field.CSType = column.DataType.ToString();
                        }
                    }
                    field.CSType = SLUtility.ConvertDataType_MSSQL_CSharp(field.DataType, false);
                    field.Ordinal = (int)row["ORDINAL_POSITION"];
                    // NULLABLE is 0 for NOT NULL columns; any other value leaves IsNull as Fieldex
                    // initialises it.
                    if (row["NULLABLE"].ToString() == "0")
                        field.IsNull = false;
                    // A primary-key column, found in pkNames, is marked as not updatable.
                    pos = pkNames.IndexOf(field.Name);
                    if (pos >= 0)
                        field.Update = false;
                    field.Parent = tablename;
                    field.Length = (int)row["LENGTH"];
                    // A missing default comes back as DBNull, whose ToString is empty, so such a
                    // column gets an empty DefaultValue.
                    field.DefaultValue = row["COLUMN_DEF"].ToString();
                    fieldList.Add(field);
                }
                tableMember.Keys = keyList;
                tableMember.Fields = fieldList;
                return tableMember;
            }
        }

        /// <summary>
        /// 判断当前的MSSQL2000是否可用
        /// </summary>
        /// <returns></returns>
        public override bool IsUseful()
        {
            using (SqlConnection conn = new SqlConnection(PersistenceProperty.ConnectionString))
            {
                try
                {
                    // Any exception from Open, such as a malformed connection string or an
                    // unreachable server, is turned into false rather than thrown.
                    conn.Open();
                    return true;
                }
                catch (Exception)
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
}
