/*
 * Provides the same data-access operations as the SQL Server class, over MySql.Data's
 * MySqlConnection. Query methods build their commands through PrepareCommand, which opens the
 * connection, rewrites ':' in the text and in parameter names to '@', sets a 600-second timeout
 * and copies the parameters in order. ExecuteNonQuery and the non-paged ExecuteDataset copy
 * output-parameter values back into the caller's collection after running, pairing them by
 * position. Schema lookups use SHOW TABLES, SHOW DATABASES and the connector's COLUMNS collection,
 * which is filtered in memory to one table of the configured or current database. ExecuteXmlReader
 * is not supported and throws.
 */
using System;
using System.Collections;
using System.Data;
using MySql.Data.MySqlClient;
using EvleRen.Data.Schema;
using System.Xml;

namespace EvleRen.Data
{
    /// <summary>
    /// MySQL数据访问类
    /// </summary>
    public class MySqlDataAccess : AbstractDataAccess
    {
        #region 构造方法
        public MySqlDataAccess()
        {
        }

        public MySqlDataAccess(string conn)
        {
            // The string is stored in PersistenceProperty, where every connection opened below
            // takes its connection string.
            PersistenceProperty.ConnectionString = conn;
        }
        #endregion

        #region Property
        /// <summary>
        /// 数据库访问类型
        /// </summary>
        public override DatabaseType DatabaseType
        {
            get { return DatabaseType.MySQL; }
        }

        public override IDbConnection DbConnection
        {
            get { return null; }
        }
        #endregion

        #region Method
        /// <summary>
        /// 创建一个单一事务
        /// </summary>
        /// <returns></returns>
        public override IDbTransaction CreateTransaction()
        {
            // The open connection belongs to the returned transaction and is not closed here; it
            // is reached later through the transaction's Connection.
            MySqlConnection conn = new MySqlConnection(PersistenceProperty.ConnectionString);
            conn.Open();
            return conn.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// 执行命令行
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public override int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataRow row, SqlStruct sqlStruct)
        {
            using (MySqlConnection conn = new MySqlConnection(PersistenceProperty.ConnectionString))
            {
                MySqlCommand cmd = new MySqlCommand();
                int val;
                if (sqlStruct == null)
                {
                    PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                }
                else
                {
                    // With a SqlStruct, one parameter per ParamFields entry is appended to
                    // commandParameters (which must not be null), its value taken from the
                    // matching column of row, and SqlString runs as text.
                    for (int i = 0; i < sqlStruct.ParamFields.Length; i++)
                    {
                        // A parameter name whose second character is '_' takes the row's Original
                        // version; any other name takes the current value.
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

                val = cmd.ExecuteNonQuery();
                // Output values are copied back by position: PrepareCommand built
                // cmd.Parameters[i] from commandParameters[i], so index i names the same parameter
                // in both. Only the Output direction is copied; InputOutput and ReturnValue are
                // not.
                for (int i = 0; i < cmd.Parameters.Count; i++)
                {
                    if (cmd.Parameters[i].Direction == ParameterDirection.Output)
                        commandParameters[i].Value = cmd.Parameters[i].Value;
                }
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 单事务的执行语句
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public override int ExecuteNonQuery(SingleTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            MySqlCommand cmd = new MySqlCommand();
            // Both casts need a transaction created by this class's CreateTransaction; its
            // connection stays open for later calls within the same transaction.
            PrepareCommand(cmd, (MySqlConnection)trans.Connection, (MySqlTransaction)trans.Transaction,
                commandType, commandText, commandParameters);

            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 执行数据集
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
            using (MySqlConnection conn = new MySqlConnection(PersistenceProperty.ConnectionString))
            {
                MySqlCommand cmd = new MySqlCommand();
                PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                if (tableName == null || tableName.Length < 1)
                    da.Fill(ds);
                else
                    da.Fill(ds, tableName);
                // This is the same positional copy-back as in ExecuteNonQuery, done after Fill has
                // read the whole result.
                for (int i = 0; i < cmd.Parameters.Count; i++)
                {
                    if (cmd.Parameters[i].Direction == ParameterDirection.Output)
                        commandParameters[i].Value = cmd.Parameters[i].Value;
                }
                cmd.Parameters.Clear();
                return ds;
            }
        }

        /// <summary>
        /// 执行Dataset带分页
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <param name="ds"></param>
        /// <param name="startRecord"></param>
        /// <param name="maxRecords"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds, int startRecord, int maxRecords, string tableName)
        {
            using (MySqlConnection conn = new MySqlConnection(PersistenceProperty.ConnectionString))
            {
                MySqlCommand cmd = new MySqlCommand();
                PrepareCommand(cmd, conn, null, CommandType.Text, commandText, commandParameters);
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                // Without a table name, startRecord and maxRecords are ignored and all rows load.
                // Otherwise the adapter reads through the result, skipping startRecord rows and
                // keeping up to maxRecords; for example, 0 and 25 keep the first 25 rows.
                if (tableName == null || tableName.Trim() == string.Empty)
                    da.Fill(ds);
                else
                    da.Fill(ds, startRecord, maxRecords, tableName);
                cmd.Parameters.Clear();
                return ds;
            }
        }

        /// <summary>
        /// 执行Datarader--Connection will close when endtansaction
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public override IDataReader ExecuteReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // The connection must outlive this method: CloseConnection ties it to the returned
            // reader, and closing that reader closes the connection.
            MySqlConnection conn = new MySqlConnection(PersistenceProperty.ConnectionString);
            MySqlCommand cmd = new MySqlCommand();

            try
            {
                PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                MySqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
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
        /// 执行scalar之后返回scalar对象
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public override object ExecuteScalar(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            using (MySqlConnection conn = new MySqlConnection(PersistenceProperty.ConnectionString))
            {
                MySqlCommand cmd = new MySqlCommand();
                PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                object val = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                return val;
            }
        }

        /// <summary>
        /// 执行Xml数据集
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public override XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {

            // This method always throws, so code running against MySQL needs ExecuteReader or
            // ExecuteDataset instead.
            throw new Exception("Mysql 不支持此方法!");
        }

        /// <summary>
        /// A connection is opened only to read the named metadata collection; the returned
        /// DataTable stays usable after the connection is disposed.
        /// </summary>
        public override DataTable GetSchema(string collectionName)
        {
            using (MySqlConnection conn = new MySqlConnection(PersistenceProperty.ConnectionString))
            {
                conn.Open();
                return conn.GetSchema(collectionName);
            }
        }

        public override ArrayList GetTables()
        {
            ArrayList result = new ArrayList();
            string commandText = "show tables;";
            using (MySqlConnection conn = new MySqlConnection(PersistenceProperty.ConnectionString))
            {
                conn.Open();
                // Switching to the configured database makes SHOW TABLES list that database rather
                // than the one named in the connection string.
                if (!string.IsNullOrEmpty(PersistenceProperty.DatabaseName))
                    conn.ChangeDatabase(PersistenceProperty.DatabaseName);
                IDbCommand cmd = new MySqlCommand(commandText, conn);
                IDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // The column is read by ordinal because SHOW TABLES names its only column
                    // after the database, as in Tables_in_ followed by the database name.
                    string table = dr[0].ToString();
                    result.Add(table);
                }
                dr.Close();
                return result;
            }
        }

        public override TableMember GetColumns(string tableName)
        {
            TableMember tabMember = new TableMember();
            KeyArrayList keyList = new KeyArrayList();
            FieldArrayList fieldList = new FieldArrayList();
            DataTable table;
            string database;

            using (MySqlConnection conn = new MySqlConnection(PersistenceProperty.ConnectionString))
            {
                conn.Open();
                // The COLUMNS collection is read without restrictions, so it covers every table
                // the connection can see; the filter below narrows it in memory.
                table = conn.GetSchema("COLUMNS");
                // The database that GetTables lists.
                database = string.IsNullOrEmpty(PersistenceProperty.DatabaseName) ? conn.Database : PersistenceProperty.DatabaseName;
            }
            // Single quotes are doubled so each name stays one literal inside the DataTable filter
            // expression.
            string filter = string.Format("TABLE_SCHEMA = '{0}' AND TABLE_NAME = '{1}'", database.Replace("'", "''"),
                tableName == null ? null : tableName.Replace("'", "''"));
            foreach (DataRow dr in table.Select(filter))
            {
                Fieldex fl = new Fieldex();

                // MySQL reports IS_NULLABLE as "YES" or "NO"; lower-casing makes the comparison
                // independent of case.
                fl.IsNull = dr["IS_NULLABLE"].ToString().ToLower() == "yes";
                // Convert.ToInt32 accepts whichever integer type the connector returns for
                // ORDINAL_POSITION, where a direct cast would need the exact boxed type.
                fl.Ordinal = Convert.ToInt32(dr["ORDINAL_POSITION"]);
                string name = dr["COLUMN_NAME"].ToString();
                fl.Name = name;
                fl.DataType = dr["DATA_TYPE"].ToString();
                fl.CSType = SLUtility.ConvertDataType_SQLite3_CSharp(fl.DataType, false);
                fl.DefaultValue = dr["COLUMN_DEFAULT"].ToString();
                fl.Desc = name;
                // Non-character columns have a NULL maximum length and are stored as 0.
                // A length beyond Int32, such as LONGTEXT's, is kept as Int32.MaxValue.
                fl.Length = (int)Math.Min(Convert.ToInt64(dr["CHARACTER_MAXIMUM_LENGTH"] == DBNull.Value ? 0 : dr["CHARACTER_MAXIMUM_LENGTH"]), int.MaxValue);
                // COLUMN_KEY "PRI" marks primary-key columns, which are also listed in Keys and
                // made not updatable; other key kinds such as "UNI" or "MUL" count as non-primary.
                if (dr["COLUMN_KEY"].ToString() == "PRI")
                {
                    fl.IsPrimary = true;
                    fl.Update = false;
                    keyList.Add(new Key(name));
                }
                else
                {
                    fl.IsPrimary = false;
                }
                SLUtility.ConvertDataType_MySql05_DBType(fl.DataType);
                // EXTRA holds auto_increment for an identity column.
                fl.IsIdentity = dr["EXTRA"].ToString().ToLower().IndexOf("auto_increment") > -1;
                fl.Parent = tableName;
                fieldList.Add(fl);
            }
            tabMember.Keys = keyList;
            tabMember.Fields = fieldList;


            return tabMember;
        }

        /// <summary>
        /// 构造Mysql需要执行的语句
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>

        private void PrepareCommand(MySqlCommand cmd, MySqlConnection conn, MySqlTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // Opening only when the connection is closed lets a transaction's already-open
            // connection pass through unchanged.
            if (conn.State != ConnectionState.Open)
                conn.Open();
            // Colons outside string literals are rewritten to "@", the MySQL connector's parameter
            // prefix; parameter names get the same prefix below.
            commandText = SLUtility.ReplacePrefix(commandText, ':', '@');
            cmd.CommandType = commandType;
            cmd.CommandText = commandText;
            cmd.Connection = conn;
            if (trans != null)
                cmd.Transaction = trans;
            cmd.CommandTimeout = 600;//10 min
            if (commandParameters != null && commandParameters.Count > 0)
            {
                for (int i = 0; i < commandParameters.Count; i++)
                {
                    // A parameter named ':id' is added as '@id' to match the rewritten command
                    // text. Direction is set by index because each Add appends at position i.
                    cmd.Parameters.Add(new MySqlParameter(commandParameters[i].ParameterName.Replace(":", "@"), commandParameters[i].Value));
                    cmd.Parameters[i].Direction = commandParameters[i].Direction;
                }
            }
        }

        /// <summary>
        /// 获取数据库的列表信息
        /// </summary>
        /// <returns></returns>
        public override ArrayList GetDataBase()
        {
            ArrayList result = new ArrayList();
            string commandText = "show databases; ";
            // SHOW DATABASES returns a single column, Database, listing each database visible to
            // the connected account.
            IDataReader dr = base.ExecuteReader(commandText);
            while (dr.Read())
            {
                result.Add(dr["database"].ToString());
            }
            dr.Close();
            return result;
        }

        /// <summary>
        /// 判断是否可用
        /// </summary>
        /// <returns></returns>
        public override bool IsUseful()
        {
            using (MySqlConnection conn = new MySqlConnection(PersistenceProperty.ConnectionString))
            {
                try
                {
                    // Any exception from Open is turned into false, so this only reports whether a
                    // connection can be made.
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
