/*
 * Carries out the shared data-access operations against IBM DB2 through the IBM.Data.DB2 provider.
 * Each execute method opens its own DB2Connection from PersistenceProperty.ConnectionString. The
 * exception is the transactional ExecuteNonQuery, which works on the connection held by the
 * SingleTransaction it is given. Every command passes through PrepareCommand, which opens the
 * connection, rewrites ':' markers in the text to '@', sets a 600-second timeout and adds the
 * QueryParameterCollection entries in order. The five-argument ExecuteDataset and the row-based
 * ExecuteNonQuery then copy output values back by that same index before clearing the command's
 * parameters. The schema methods read DB2 catalog views to build table lists and TableMember
 * objects.
 */
using System;
using System.Data;
using System.Collections;
using IBM.Data.DB2;

using EvleRen.Data.Schema;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace EvleRen.Data
{
    /// <summary>
    /// Overrides the fullest overload of each execute family and the paging ExecuteDataset, along
    /// with the schema and connection-test methods.
    /// </summary>
    public class DB2DataAccess : AbstractDataAccess
    {
        #region Constructor

        /// <summary>
        /// Sets no connection string, so PersistenceProperty.ConnectionString must already hold one
        /// before any method here runs, because each of them reads it.
        /// </summary>
        public DB2DataAccess()
        {
        }

        /// <summary>
        /// The passed connection string becomes PersistenceProperty.ConnectionString, which every
        /// call uses.
        /// </summary>
        public DB2DataAccess(string conString)
        {
            PersistenceProperty.ConnectionString = conString;
        }

        #endregion

        #region Property

        /// <summary>
        /// Lets callers that hold only an IDataAccess tell this provider apart, as
        /// DatabaseType.DB2.
        /// </summary>
        public override DatabaseType DatabaseType
        {
            get
            {
                return DatabaseType.DB2;
            }
        }

        public override IDbConnection DbConnection
        {
            get
            {
                return null;
            }
        }

        #endregion Property

        #region Create Transaction

        /// <summary>
        /// Opens a new connection and begins a ReadCommitted transaction on it. The connection
        /// stays open and is reachable through the returned transaction's Connection property, so
        /// whoever commits or rolls back must also close it.
        /// </summary>
        public override IDbTransaction CreateTransaction()
        {
            DB2Connection connection = new DB2Connection(PersistenceProperty.ConnectionString);
            connection.Open();
            return connection.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        #endregion Create Transaction

        #region Execute DataSet

        /// <summary>
        /// Fills the caller's DataSet and returns that same instance, so results accumulate in it.
        /// The connection is disposed when the using block ends, after Fill and the output
        /// copy-back have finished.
        /// </summary>
        public override DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataSet ds, string tableName)
        {
            DB2Command cmd = new DB2Command();
            using (DB2Connection connection = new DB2Connection(PersistenceProperty.ConnectionString))
            {
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                DB2DataAdapter ad = new DB2DataAdapter(cmd);
                // A null or zero-length tableName leaves the table name to the adapter's default
                // ("Table"). A name made only of spaces is used as given here, unlike in the
                // paging overload.
                if (object.Equals(tableName, null) || tableName.Length < 1)
                {
                    ad.Fill(ds);
                }
                else
                {
                    ad.Fill(ds, tableName);
                }
                // Copies values back by position: parameter i on the command is entry i of
                // commandParameters, because PrepareCommand added them in that order to a new
                // command. Only Output is copied; InputOutput and ReturnValue values are not. This
                // must run before the Clear below, which would discard them.
                for (int i = 0; i < cmd.Parameters.Count; i++)
                {
                    if (cmd.Parameters[i].Direction == ParameterDirection.Output)
                    {
                        commandParameters[i].Value = cmd.Parameters[i].Value;
                    }
                }

                cmd.Parameters.Clear();

                return ds;
            }
        }

        /// <summary>
        /// With a non-blank tableName, Fill skips startRecord rows and keeps at most maxRecords,
        /// where 0 keeps the rest. For example, 20 and 10 load result rows 21 to 30. A null, empty
        /// or all-space tableName ignores both numbers and loads every row. Output values are not
        /// copied back here.
        /// </summary>
        public override DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds, int startRecord, int maxRecords, string tableName)
        {
            using (DB2Connection connection = new DB2Connection(PersistenceProperty.ConnectionString))
            {
                DB2Command cmd = new DB2Command();
                PrepareCommand(cmd, connection, null, CommandType.Text, commandText, commandParameters);
                DB2DataAdapter ad = new DB2DataAdapter(cmd);
                if (object.Equals(tableName, null) || tableName.Trim() == string.Empty)
                {
                    ad.Fill(ds);
                }
                else
                {
                    ad.Fill(ds, startRecord, maxRecords, tableName);
                }

                cmd.Parameters.Clear();

                return ds;
            }
        }

        #endregion Execute DataSet

        #region Execute Non Query

        /// <summary>
        /// With sqlStruct null, commandText and commandParameters run as given. Otherwise
        /// commandType and commandText are ignored: parameters built from row are appended to
        /// commandParameters, which must therefore be non-null and keeps the added entries, and
        /// sqlStruct.SqlString runs as text.
        /// </summary>
        public override int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataRow row, SqlStruct sqlStruct)
        {
            using (DB2Connection connection = new DB2Connection(PersistenceProperty.ConnectionString))
            {
                DB2Command cmd = new DB2Command();
                if (sqlStruct == null)
                {
                    PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                }
                else
                {
                    for (int i = 0; i < sqlStruct.ParamFields.Length; i++)
                    {
                        // The underscore test picks the row version. A name whose second character
                        // is '_', such as ':_ID', binds the row's Original value. ':ID' (IndexOf
                        // returns -1) or ':OLD_ID' (returns 4) bind the current value. Reading
                        // Original on a newly added row throws.
                        if (sqlStruct.ParamFields[i].ParamName.IndexOf('_') != 1)
                        {
                            commandParameters.Add(sqlStruct.ParamFields[i].ParamName, row[sqlStruct.ParamFields[i].FieldName]);
                        }
                        else
                        {
                            commandParameters.Add(sqlStruct.ParamFields[i].ParamName, row[sqlStruct.ParamFields[i].FieldName, DataRowVersion.Original]);
                        }
                    }

                    PrepareCommand(cmd, connection, null, CommandType.Text, sqlStruct.SqlString, commandParameters);
                }
                int retval = cmd.ExecuteNonQuery();
                // Parameters built from the row were appended to commandParameters before
                // PrepareCommand copied it, so their indexes still line up with cmd.Parameters for
                // this copy-back.
                for (int i = 0; i < cmd.Parameters.Count; i++)
                {
                    if (cmd.Parameters[i].Direction == ParameterDirection.Output)
                    {
                        commandParameters[i].Value = cmd.Parameters[i].Value;
                    }
                }
                cmd.Parameters.Clear();

                return retval;
            }
        }

        #endregion Execute Non Query

        /// <summary>
        /// Runs on the transaction's own connection and transaction, so the statement commits or
        /// rolls back with them and nothing is closed here. The casts throw InvalidCastException if
        /// trans does not hold DB2 objects. Output values are not copied back.
        /// </summary>
        public override int ExecuteNonQuery(SingleTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            DB2Command cmd = new DB2Command();
            PrepareCommand(cmd, ((DB2Connection)trans.Connection), ((DB2Transaction)trans.Transaction), commandType, commandText, commandParameters);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();

            return val;
        }

        #region Execute Reader

        /// <summary>
        /// The connection is not disposed here: CloseConnection ties it to the returned reader, so
        /// closing the reader closes the connection, and the caller must close the reader. If
        /// preparing or executing fails, the catch closes the connection before rethrowing.
        /// </summary>
        public override IDataReader ExecuteReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            DB2Connection connection = new DB2Connection(PersistenceProperty.ConnectionString);
            DB2Command cmd = new DB2Command();
            try
            {
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                DB2DataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();

                return rdr;
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        #endregion

        #region Execute Scalar

        /// <summary>
        /// Returns the first column of the first row, or null when the result has no rows, as
        /// ADO.NET ExecuteScalar does. A database NULL comes back as DBNull.Value.
        /// </summary>
        public override object ExecuteScalar(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            using (DB2Connection connection = new DB2Connection(PersistenceProperty.ConnectionString))
            {
                DB2Command cmd = new DB2Command();
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
        }

        #endregion Execute Scalar

        #region Execute XmlReader

        /// <summary>
        /// The result is read into memory and the connection closed; the returned XmlReader reads
        /// that copy.
        /// </summary>
        public override XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            DB2Connection connection = new DB2Connection(PersistenceProperty.ConnectionString);
            DB2Command cmd = new DB2Command();
            try
            {
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                XmlReader rdr = cmd.ExecuteXmlReader();
                cmd.Parameters.Clear();
                // The document has to be loaded before rdr.Close and connection.Close, because the
                // XmlReader streams from the open command.
                XPathDocument doc = new XPathDocument(rdr);
                rdr.Close();
                connection.Close();
                return doc.CreateNavigator().ReadSubtree();
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Opens conn only when it is not already open, so a transaction's open connection is
        /// reused as it is. Copies commandParameters into cmd by index, which assumes cmd starts
        /// with no parameters. Unlike the command text, parameter names are not rewritten from ':'
        /// to '@'.
        /// </summary>
        private void PrepareCommand(DB2Command cmd, DB2Connection conn, DB2Transaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // Open the connection if it's closed
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            // Every ':' outside string literals is turned into '@'.
            commandText = SLUtility.ReplacePrefix(commandText, ':', '@');
            cmd.CommandType = commandType;
            cmd.CommandText = commandText;
            cmd.Connection = conn;

            if (trans != null)
            {
                cmd.Transaction = trans;
            }

            // CommandTimeout is in seconds, so each command may run for up to ten minutes.
            cmd.CommandTimeout =600;

            // A null or empty collection leaves the command without parameters.
            if (commandParameters != null && commandParameters.Count > 0)
            {
                for (int i = 0; i < commandParameters.Count; i++)
                {
                    cmd.Parameters.Add(commandParameters[i].ParameterName, commandParameters[i].Value);
                    // Direction is copied so that Output entries can be read back by the copy-back
                    // loops.
                    cmd.Parameters[i].Direction = commandParameters[i].Direction;
                }
            }
        }
        #endregion Private Method

        #region Method

        /// <summary>
        /// Opens a connection only for this lookup. The returned DataTable is already filled, so it
        /// stays usable after the using block disposes the connection.
        /// </summary>
        public override DataTable GetSchema(string collectionName)
        {
            using (DB2Connection connection = new DB2Connection(PersistenceProperty.ConnectionString))
            {
                try
                {
                    connection.Open();
                    return connection.GetSchema(collectionName);
                }
                catch
                {
                    connection.Close();
                    throw;
                }
            }
        }
        #region GetTables

        //得到当前连接中所有数据表信息 
        public override ArrayList GetTables()
        {
            // Lists table names from SYSIBM.TABLES for the DB2ADMIN schema only, sorted by name,
            // whatever schema the connection defaults to; each name is added as a string.
            ArrayList res = null;
            DataSet ds = null;
            ds = ExecuteDataset("SELECT * FROM SYSIBM.TABLES where table_schema='DB2ADMIN' ORDER BY TABLE_NAME ASC");
            res = new ArrayList();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                res.Add(dr["TABLE_NAME"].ToString());
            }
            return res;
        }


        #endregion

        #region GetColumns
        #region 指定数据表中所有的字段信息--名称，类型，大小，是否可为空，备注，默认值
        //得到指定数据表中所有的字段信息--名称，类型，大小，是否可为空，备注，默认值 
        public override TableMember GetColumns(string tablename)
        {
            // Builds the TableMember from three queries. The first finds the primary-key columns
            // and the second reads the column catalog in COLNO order. The third is an empty select
            // on the table whose result columns supply the .NET types.
            TableMember tm = new TableMember();
            KeyArrayList pk = new KeyArrayList();
            FieldArrayList fa = new FieldArrayList();
            ArrayList pks = new ArrayList();
            // Single quotes are doubled so the name fits inside the SQL string literals below.
            // TABNAME is compared exactly, so a table created without quotes must be given in
            // upper case, as DB2 stores it.
            string quotedName = tablename == null ? null : tablename.Replace("'", "''");
            //获取主键

            // Only the primary key's columns: KEYCOLUSE also lists unique and foreign key columns.
            string sql = "SELECT * FROM SYSCAT.KEYCOLUSE WHERE TABSCHEMA=CURRENT SCHEMA AND TABNAME='" + quotedName +
                "' AND CONSTNAME IN (SELECT CONSTNAME FROM SYSCAT.TABCONST WHERE TABSCHEMA=CURRENT SCHEMA AND TABNAME='" + quotedName + "' AND TYPE='P')";
            // primaryKeys gives a quick name lookup for setting IsPrimary in the column loop.
            Dictionary<string, string> primaryKeys = new Dictionary<string, string>();
            foreach (DataRow keyRow in this.ExecuteDataset(sql).Tables[0].Rows)
            {
                Key key = new Key();
                key.Name = keyRow["COLNAME"].ToString();
                pks.Add(key.Name);
                primaryKeys.Add(key.Name, "");
                pk.Add(key);
            }
            sql = "SELECT * FROM SYSCAT.COLUMNS WHERE TABSCHEMA=CURRENT SCHEMA AND TABNAME='" + quotedName + "' ORDER BY COLNO";
            DataRowCollection columnRows = this.ExecuteDataset(sql).Tables[0].Rows;
            DataSet dataSetForCheck;
            // The name becomes a delimited identifier, with embedded double quotes doubled, so it
            // is case-sensitive. The select is unqualified, so it resolves in the current schema
            // like the catalog queries.
            string quotedIdentifier = "\"" + (tablename == null ? string.Empty : tablename.Replace("\"", "\"\"")) + "\"";
            // 'where 1=2' returns no rows, but the adapter still builds the table's columns with
            // their .NET types, which the loop below reads.
            dataSetForCheck = this.ExecuteDataset("select * from " + quotedIdentifier + " where 1=2", "Table");
            foreach (DataRow dr1 in columnRows)
            {
                Fieldex fs = new Fieldex();
                fs.Name = dr1["COLNAME"].ToString();
                fs.DataType = dr1["TYPENAME"].ToString();
                // Matches on the exact column name; if no result column matches, CSType is not
                // assigned here. BLOB is forced to System.Byte[] whatever type the adapter
                // reported.
                foreach (DataColumn dc in dataSetForCheck.Tables[0].Columns)
                {
                    if (dc.ColumnName == dr1["COLNAME"].ToString())
                    {
                        if (dr1["TYPENAME"].ToString() == "BLOB")
                        {
                            fs.CSType = "System.Byte[]";
                        }
                        else
                        {
                            fs.CSType = dc.DataType.ToString();
                        }
                    }
                }
                if (primaryKeys.ContainsKey(fs.Name))
                {
                    fs.IsPrimary = true;
                }
                else
                {
                    fs.IsPrimary = false;
                }
                // Any NULLS value other than 'N' counts as nullable; likewise, only 'Y' in
                // IDENTITY marks an identity column.
                if (dr1["NULLS"].ToString() == "N")
                {
                    fs.IsNull = false;
                }
                else
                {
                    fs.IsNull = true;
                }
                if (dr1["IDENTITY"].ToString() == "Y")
                {
                    fs.IsIdentity = true;
                }
                else
                {
                    fs.IsIdentity = false;
                }
                fs.Ordinal = Convert.ToInt32(dr1["COLNO"]);
                fs.Parent = tablename;
                fs.Length = Convert.ToInt32(dr1["LENGTH"]);
                // A NULL DEFAULT becomes an empty string through DBNull.ToString. Desc is simply
                // the column name, since no remark is read.
                fs.DefaultValue = dr1["DEFAULT"].ToString();
                fs.Desc = fs.Name;
                fa.Add(fs);

            }
            tm.Keys = pk;
            tm.Fields = fa;
            return tm;
        }
        //获取当前连接中的所有数据库
        public override ArrayList GetDataBase()
        {
            ArrayList res = new ArrayList();
            return res;
        }

        #endregion
        #endregion


        #region IsUseful

        /// <summary>
        /// Reports whether a connection opens with the current connection string. Any exception
        /// from Open yields false instead of propagating, and the finally closes the connection
        /// either way.
        /// </summary>
        public override bool IsUseful()
        {
            using (DB2Connection connection = new DB2Connection(PersistenceProperty.ConnectionString))
            {
                try
                {
                    connection.Open();
                    return true;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    connection.Close();
                }
            }

        }

        #endregion

        #region 转换
        #endregion

        #endregion Method


    }
}
