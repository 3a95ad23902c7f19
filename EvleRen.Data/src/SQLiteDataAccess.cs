/*
 * Carries out the shared data-access operations against SQLite through System.Data.SQLite, in the
 * same shape as the DB2 provider. Each execute method opens its own SQLiteConnection from
 * PersistenceProperty.ConnectionString, except the transactional ExecuteNonQuery, which uses the
 * SingleTransaction's connection. PrepareCommand opens the connection, sets a 600-second timeout
 * and adds parameters in collection order. The output copy-back in ExecuteDataset and
 * ExecuteNonQuery depends on that order. The schema methods read sqlite_master and the provider's
 * COLUMNS schema collection, and ExecuteXmlReader is not supported.
 */
#region Using

using System;
using System.Data;
using System.Data.SQLite;
using System.Xml;
using EvleRen.Data.Schema;
using System.Collections;

#endregion

namespace EvleRen.Data
{
    /// <summary>
    /// Overrides the fullest overload of each execute family and the paging ExecuteDataset, along
    /// with the schema and connection-test methods.
    /// </summary>
    public class SQLiteDataAccess : AbstractDataAccess
    {
        #region Constructor

        /// <summary>
        /// Sets no connection string; every method reads PersistenceProperty.ConnectionString, so
        /// it must be set before use.
        /// </summary>
        public SQLiteDataAccess()
        {
        }
        public SQLiteDataAccess(System.Data.SQLite.SQLiteConnection con)
        {
        }
        /// <summary>
        /// Stores conString as PersistenceProperty.ConnectionString for all later calls.
        /// </summary>
        public SQLiteDataAccess(string conString)
        {
            PersistenceProperty.ConnectionString = conString;
        }

        #endregion Constructor

        #region Properties

        public override DatabaseType DatabaseType
        {
            get
            {
                return DatabaseType.SQLite;
            }
        }

        public override IDbConnection DbConnection
        {
            get
            {
                throw new Exception("guoshi :(");
            }
        }
        #endregion

        #region Create Transaction

        /// <summary>
        /// Opens a new connection and begins a ReadCommitted transaction on it. The connection
        /// stays open and is reachable through the transaction's Connection property, so whoever
        /// ends the transaction must close it.
        /// </summary>
        public override System.Data.IDbTransaction CreateTransaction()
        {
            SQLiteConnection con = new SQLiteConnection(PersistenceProperty.ConnectionString);
            con.Open();
            return con.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        #endregion Create Transaction

        #region Execute DataSet
        /// <summary>
        /// Fills and returns the caller's DataSet, so results accumulate in that instance. A null
        /// or zero-length tableName leaves the name to the adapter's default, while a name of only
        /// spaces is used as given.
        /// </summary>
        public override DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataSet ds, string tableName)
        {
            using (SQLiteConnection connection = new SQLiteConnection(PersistenceProperty.ConnectionString))
            {
                SQLiteCommand cmd = new SQLiteCommand();
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                SQLiteDataAdapter ad = new SQLiteDataAdapter(cmd);
                if (object.Equals(tableName, null) || tableName.Length < 1)
                {
                    ad.Fill(ds);
                }
                else
                {
                    ad.Fill(ds, tableName);
                }
                // Only Output parameters are copied back, by position, and this happens before
                // Clear, which would otherwise discard them. InputOutput and ReturnValue values
                // are not copied.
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
        /// where 0 keeps the rest; for example, 0 and 50 load the first 50 rows. A blank tableName
        /// ignores both numbers and loads everything. Output values are not copied back.
        /// </summary>
        public override DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds, int startRecord, int maxRecords, string tableName)
        {
            using (SQLiteConnection connection = new SQLiteConnection(PersistenceProperty.ConnectionString))
            {
                SQLiteCommand cmd = new SQLiteCommand();
                PrepareCommand(cmd, connection, null, CommandType.Text, commandText, commandParameters);
                SQLiteDataAdapter ad = new SQLiteDataAdapter(cmd);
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
        /// A null sqlStruct runs commandText as given. Otherwise commandType and commandText are
        /// ignored, parameters built from row are appended to the caller's commandParameters, which
        /// must be non-null, and sqlStruct.SqlString runs as text.
        /// </summary>
        public override int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataRow row, SqlStruct sqlStruct)
        {
            using (SQLiteConnection connection = new SQLiteConnection(PersistenceProperty.ConnectionString))
            {
                SQLiteCommand cmd = new SQLiteCommand();
                if (sqlStruct == null)
                {
                    PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                }
                else
                {
                    for (int i = 0; i < sqlStruct.ParamFields.Length; i++)
                    {
                        // A '_' at index 1, as in ':_Id', selects the row's Original value, while
                        // ':Id' (IndexOf returns -1) or ':Old_Id' (index 4) use the current value.
                        // Reading Original on a newly added row throws.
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
                // The parameters built from the row are already part of commandParameters, so
                // their indexes still line up with cmd.Parameters for this copy-back.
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
        /// Uses the transaction's connection and transaction as they are, so the statement commits
        /// or rolls back with them. The casts throw if trans does not hold SQLite objects. Output
        /// values are not copied back.
        /// </summary>
        public override int ExecuteNonQuery(SingleTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            SQLiteCommand cmd = new SQLiteCommand();
            PrepareCommand(cmd, ((SQLiteConnection)trans.Connection), ((SQLiteTransaction)trans.Transaction), commandType, commandText, commandParameters);
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        #region Execute Reader

        /// <summary>
        /// CloseConnection hands the connection to the returned reader, so closing the reader
        /// closes it. This method closes the connection itself only in the catch, when preparing or
        /// executing fails.
        /// </summary>
        public override IDataReader ExecuteReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            SQLiteConnection connection = new SQLiteConnection(PersistenceProperty.ConnectionString);
            SQLiteCommand cmd = new SQLiteCommand();
            try
            {
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                SQLiteDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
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
        /// Returns the first column of the first row, null for an empty result, or DBNull.Value for
        /// a database NULL.
        /// </summary>
        public override object ExecuteScalar(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            using (SQLiteConnection connection = new SQLiteConnection(PersistenceProperty.ConnectionString))
            {
                SQLiteCommand cmd = new SQLiteCommand();
                PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
        }
        #endregion Execute Scalar

        #region Execute XmlReader

        /// <summary>
        /// Always throws; SQLite results are never returned as XML here.
        /// </summary>
        public override XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            throw new Exception("sqlite 不支持此方法!");
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Opens conn only when it is not already open, so a transaction's open connection is
        /// reused. Parameters are copied into a command that must start empty, so that indexes
        /// match commandParameters.
        /// </summary>
        private void PrepareCommand(SQLiteCommand cmd, SQLiteConnection conn, SQLiteTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // Open the connection if it's closed
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }

            // Every ':' outside string literals becomes '@', so ':name' markers work here.
            commandText = SLUtility.ReplacePrefix(commandText, ':', '@');

            cmd.CommandType = commandType;
            cmd.CommandText = commandText;
            cmd.Connection = conn;

            if (trans != null)
            {
                cmd.Transaction = trans;
            }

            // CommandTimeout is in seconds, so 600 allows ten minutes per command.
            cmd.CommandTimeout = 600;

            if (commandParameters != null && commandParameters.Count > 0)
            {
                for (int i = 0; i < commandParameters.Count; i++)
                {
                    // Parameters are added in the same order as commandParameters, which the
                    // output copy-back relies on; their ':' prefix becomes '@' like the text's.
                    cmd.Parameters.Add(new SQLiteParameter(commandParameters[i].ParameterName.Replace(":", "@"), commandParameters[i].Value));
                    cmd.Parameters[i].Direction = commandParameters[i].Direction;
                }
            }
        }

        #endregion Private Method

        #region Method

        /// <summary>
        /// Opens a connection only for this lookup. The returned DataTable is already filled, so it
        /// stays usable after the using block disposes the connection, which also happens if
        /// GetSchema throws.
        /// </summary>
        public override DataTable GetSchema(string collectionName)
        {
            using (SQLiteConnection connection = new SQLiteConnection(PersistenceProperty.ConnectionString))
            {
                connection.Open();
                return connection.GetSchema(collectionName);
            }
        }

        #region GetTables

        //得到当前连接中所有数据表信息 
        public override ArrayList GetTables()
        {
            ArrayList res = null;
            DataSet ds = null;
            // sqlite_master has one row per schema object. Filtering on type 'table' keeps only
            // tables, and tbl_name is aliased to Name for the loop.
            ds = ExecuteDataset("select tbl_name AS Name from SQLITE_MASTER where type = 'table' ORDER BY tbl_name");
            res = new ArrayList();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // XP_PROC is the one table name left out of the result; the comparison is exact,
                // including case.
                if (dr["Name"].ToString() != "XP_PROC")
                    res.Add(dr["Name"].ToString());
            }
            return res;
        }

        //获取当前连接中的所有数据库
        public override ArrayList GetDataBase()
        {
            ArrayList res = new ArrayList();
            return res;
        }

        #endregion

        #region GetColumns

        //得到指定数据表中所有的字段信息--名称，类型，大小，是否可为空，备注，默认值 
        public override TableMember GetColumns(string tablename)
        {
            TableMember tm = new TableMember();
            KeyArrayList pk = new KeyArrayList();
            FieldArrayList fa = new FieldArrayList();

            DataTable objTable1;
            using (SQLiteConnection connection = new SQLiteConnection(PersistenceProperty.ConnectionString))
            {
                connection.Open();
                // The collection covers every table in the database, which is why the rows are
                // filtered afterwards in memory.
                objTable1 = connection.GetSchema("COLUMNS");
            }
            // DataTable.Select takes a filter expression, so single quotes in the name are doubled
            // to keep it inside the string literal.
            foreach (DataRow f in objTable1.Select("TABLE_NAME = '" + (tablename == null ? null : tablename.Replace("'", "''")) + "'"))
            {
                Fieldex fs = new Fieldex();
                fs.IsNull = Convert.ToBoolean(f["IS_NULLABLE"]);
                fs.Ordinal = Convert.ToInt32(f["ORDINAL_POSITION"]);
                string CName = f["COLUMN_NAME"].ToString();
                fs.Name = CName;
                fs.DataType = f["DATA_TYPE"].ToString();
                // CSType comes from SLUtility's mapping of the declared SQLite type, not from a
                // live query.
                fs.CSType = SLUtility.ConvertDataType_SQLite3_CSharp(fs.DataType, false);
                fs.DefaultValue = f["COLUMN_DEFAULT"].ToString();
                fs.Desc = CName;
                // When CHARACTER_MAXIMUM_LENGTH is DBNull, Length falls back to 0.
                fs.Length = Convert.ToInt32(f["CHARACTER_MAXIMUM_LENGTH"] == DBNull.Value ? 0 : f["CHARACTER_MAXIMUM_LENGTH"]);
                // A key field is also marked Update = false, and its name is added to Keys.
                if (Convert.ToBoolean(f["PRIMARY_KEY"]))
                {
                    fs.IsPrimary = true;
                    fs.Update = false;
                    pk.Add(new Key(CName));
                }
                else
                {
                    fs.IsPrimary = false;
                }
                DbType attrType;

                attrType = SLUtility.ConvertDataType_SQLite3_DBType(fs.DataType);
                // && binds tighter than ||, so identity means a primary key whose type SLUtility
                // maps to DbType.Int64, or any column declared AUTOINC, key or not. Columns that
                // match neither keep IsIdentity at its default.
                if ((Convert.ToBoolean(f["PRIMARY_KEY"])) && attrType == DbType.Int64 || f["DATA_TYPE"].ToString().Trim().ToUpper() == "AUTOINC")
                {
                    fs.IsIdentity = true;
                }
                fs.Parent = tablename;
                fa.Add(fs);
            }

            // 把主键放到最右边 
            for (int i = fa.Count - 1; i >= 0; i--)
            {
                if (fa[i].IsPrimary)
                {
                    Fieldex fs = fa[i];
                    fa.RemoveAt(i);
                    fa.Add(fs);
                }
            }
            tm.Keys = pk;
            tm.Fields = fa;
            return tm;
        }


        #endregion

        #region IsUseful

        /// <summary>
        /// Returns true only if Open succeeds; any exception becomes false, and the finally closes
        /// the connection in both cases.
        /// </summary>
        public override bool IsUseful()
        {
            using (SQLiteConnection connection = new SQLiteConnection(PersistenceProperty.ConnectionString))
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


        #endregion Method

    }
}
