/*
 * Implements the `AbstractDataAccess` contract over OLE DB, using the connection string held in
 * `PersistenceProperty`. Most operations open their own connection and dispose of it before
 * returning. The transaction overload of `ExecuteNonQuery` uses the caller's connection instead.
 * `ExecuteReader` hands its connection to the returned reader. Every command passes through
 * `PrepareCommand`, which opens the connection, rewrites `:` placeholders to `@`, and copies the
 * caller's parameters. The schema methods read OLE DB schema rowsets to list user tables and to
 * describe a table's columns, keys and .NET types.
 */
namespace EvleRen.Data
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Xml;
	using System.Collections;
	using System.Collections.Generic;
	using EvleRen.Data.Schema;

    /// <summary>
    /// The OLEDBDataAccess class is intended to encapsulate 
    /// common uses of OleDb.
    /// </summary>
    public class OLEDBDataAccess : AbstractDataAccess
    {
        #region 构造函数

        /// <summary>
        /// 空构造函数 
        /// </summary>
        public OLEDBDataAccess()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="conn"></param>
        public OLEDBDataAccess(OleDbConnection conn)
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionString"></param>
        public OLEDBDataAccess(string connectionString)
        {
            // The connection string is stored in the shared `PersistenceProperty`, not on this
            // instance, and every method below reads it from there.
            PersistenceProperty.ConnectionString = connectionString;
        }

        #endregion

        public override DatabaseType DatabaseType
        {
            get
            {
                // Identifies this implementation as the OLE DB provider to code that switches on
                // `DatabaseType`.
                return DatabaseType.OleDBSupported;
            }
        }


        #region 事务

        #region 返回连接对像 DbConnection


        /// <summary>
        /// 返回连接对像
        /// </summary>
        public override System.Data.IDbConnection DbConnection
        {
            get
            {
                return null;
            }
        }

        #endregion


        #region 创建事务 CreateTransaction

        /// <summary>
        /// 创建事务
        /// </summary>
        /// <returns></returns>
        public override System.Data.IDbTransaction CreateTransaction()
        {
			// The connection is left open for the transaction's lifetime; whoever holds the
			// returned transaction is responsible for committing or rolling back and closing its
			// `Connection`.
			OleDbConnection MyOleDbConnection = new OleDbConnection(PersistenceProperty.ConnectionString);
			MyOleDbConnection.Open();

            // Read-committed isolation: statements in this transaction see only data other
            // transactions have already committed.
            return MyOleDbConnection.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        #endregion

        #endregion

        #region ExecuteNonQuery
        /// <summary>
        /// 
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <param name="row"></param>
        /// <param name="sqlStruct"></param>
        /// <returns></returns>
        public override int ExecuteNonQuery(System.Data.CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataRow row, SqlStruct sqlStruct)
        {

			// The connection is disposed when the block ends, so it lives only as long as this
			// single statement.
			using (OleDbConnection conn = new OleDbConnection(PersistenceProperty.ConnectionString))
			{
				OleDbCommand cmd = new OleDbCommand();
				if (sqlStruct == null)
				{
					this.PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
				}
				else
				{
					// Each field mapping adds a parameter to the caller's `commandParameters`,
					// which is modified in place. A parameter name whose underscore sits at index
					// 1 takes the row's Original version of the field; every other name takes the
					// current value. This lets an update statement compare against the values the
					// row was loaded with.
					for (int i = 0; i < sqlStruct.ParamFields.Length; i++)
					{
						//新值
						if (sqlStruct.ParamFields[i].ParamName.IndexOf('_') != 1)
						{
							commandParameters.Add(sqlStruct.ParamFields[i].ParamName, row[sqlStruct.ParamFields[i].FieldName]);
						}
						else//原始值
						{
							commandParameters.Add(sqlStruct.ParamFields[i].ParamName, row[sqlStruct.ParamFields[i].FieldName, DataRowVersion.Original]);
						}
					}

					// In this branch `commandType` is ignored: the generated `SqlString` always
					// runs as plain text.
					this.PrepareCommand(cmd, conn, null, CommandType.Text, sqlStruct.SqlString, commandParameters);
				}

				int val = cmd.ExecuteNonQuery();

				// Clearing detaches the parameter objects from this command after execution,
				// leaving the returned row count unaffected.
				cmd.Parameters.Clear();
				return val;
			}
        }

        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="trans">事物对象</param>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        public override int ExecuteNonQuery(SingleTransaction trans, System.Data.CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {

            OleDbCommand cmd = new OleDbCommand();
            // The caller's connection and transaction are cast to their OLE DB types; the
            // connection is neither opened here if already open nor closed afterwards, so it stays
            // usable for further statements in the transaction.
            this.PrepareCommand(cmd, (OleDbConnection)trans.Connection, (OleDbTransaction)trans.Transaction, commandType, commandText, commandParameters);

			int val = cmd.ExecuteNonQuery();

			cmd.Parameters.Clear();


            return val;
        }
        #endregion

        #region ExecuteDataset

        /// <summary>
        /// 执行SQL语句 其中的参数使用@参数名来匹配参数列表
        /// </summary>
        /// <param name="cmdType">CommandType枚举类型</param>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="commandParameters">用于执行语句的参数列表数组</param>
        /// <returns>执行结果</returns>
        public override DataSet ExecuteDataset(System.Data.CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataSet ds, string tableName)
        {
			using (OleDbConnection conn = new OleDbConnection(PersistenceProperty.ConnectionString))
			{
				OleDbCommand cmd = new OleDbCommand();
				this.PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
				OleDbDataAdapter adapter = new OleDbDataAdapter(cmd);

				// A null or empty name fills the adapter's default table (named "Table" on a fresh
				// DataSet); whitespace counts as a name here, unlike the paged overload.
				if (Object.Equals(tableName, null) || tableName.Length < 1)
				{
					// Rows are added to the caller's DataSet, which is returned as the same
					// object.
					adapter.Fill(ds);
				}
				else
				{
					adapter.Fill(ds, tableName);
				}

				cmd.Parameters.Clear();

				return ds;
			}
        }

        /// <summary>
        /// 执行SQL语句 返回设置(分页）数据集
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="commandParameters"></param>
        /// <param name="ds"></param>
        /// <param name="startRecord"></param>
        /// <param name="maxRecords"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds, int startRecord, int maxRecords, string tableName)
        {
			using (OleDbConnection conn = new OleDbConnection(PersistenceProperty.ConnectionString))
			{
				OleDbCommand cmd = new OleDbCommand();
				this.PrepareCommand(cmd, conn, null, CommandType.Text, commandText, commandParameters);
				OleDbDataAdapter adapter = new OleDbDataAdapter(cmd);

				// With no table name, paging is skipped and every row is loaded.
				if (Object.Equals(tableName, null) || tableName.Trim() == String.Empty)
				{
					adapter.Fill(ds);
				}
				else
				{
					// `startRecord` is zero-based: with 20 and 10, the adapter skips 20 rows and
					// loads rows 21 to 30 into `tableName`.
					adapter.Fill(ds, startRecord, maxRecords, tableName);
				}
				//清除参数 避免参数污染
				cmd.Parameters.Clear();
				return ds;
			}
        }
        #endregion

        #region ExecuteReader
        /// <summary>
        /// 
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public override IDataReader ExecuteReader(System.Data.CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            // Not wrapped in `using`: on success the connection must outlive this method and be
            // closed through the reader.
            OleDbConnection conn = new OleDbConnection(PersistenceProperty.ConnectionString);
			OleDbCommand cmd = new OleDbCommand();

            try
            {
                this.PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
				// `CloseConnection` ties the connection to the reader, so disposing the reader
				// releases both; the caller must do so.
				OleDbDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
				//清除参数 避免参数污染
				cmd.Parameters.Clear();
				return dr;
            }
            catch
            {
                // On failure the reader never existed, so the connection is closed here before the
                // exception propagates.
                conn.Close();
                throw;
            }
        }
        #endregion

        #region ExecuteScalar

        /// <summary>
        /// 执行SQL语句 从结果集中返回第一行第一列
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public override object ExecuteScalar(System.Data.CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
			using (OleDbConnection conn = new OleDbConnection(PersistenceProperty.ConnectionString))
			{
				OleDbCommand cmd = new OleDbCommand();
				this.PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);

				// Returns the first column of the first row; with no rows the result is null.
				object val = cmd.ExecuteScalar();
				//清除参数 避免参数污染
				cmd.Parameters.Clear();
				return val;
			}
        }

        #endregion

        #region ExecuteXmlReader

        /// <summary>
        /// 存储过程返回Xml连接 
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="commandText"></param>
        /// <param name="commandParameters"></param>
        /// <returns></returns>
        public override XmlReader ExecuteXmlReader(System.Data.CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
			return null;
        }

        #endregion

        #region PrepareCommand
        /// <summary>
        /// 为执行命令准备参数
        /// </summary>
        /// <param name="cmd">SqlCommand命令</param>
        /// <param name="conn">已经存在的数据库连接</param>
        /// <param name="trans">数据库事物处理</param>
        /// <param name="cmdType">SqlCommand命令类型 (存储过程, 文本, 等等)</param>
        /// <param name="cmdText">存储过程名或都T-SQL命令文本</param>
        /// <param name="commandParameters">和命令相关联的SqlParameter参数集合,如果没有参数为'null'</param>
        private void PrepareCommand(OleDbCommand cmd, OleDbConnection conn, OleDbTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            //判断数据库连接状态
            if (conn.State != ConnectionState.Open)
            {
                // Opening only when not already open lets transactional calls reuse a connection
                // that is already open.
                conn.Open();
            }

            // Every ':' outside string literals becomes '@', so ":id" placeholders run as "@id".
            commandText = SLUtility.ReplacePrefix(commandText, ':', '@');

            // The rewritten text is what runs, so callers may write either `:name` or `@name`.
            cmd.CommandType = commandType;
            cmd.CommandText = commandText;
            cmd.Connection = conn;
            if (trans != null)
            {
                cmd.Transaction = trans;
            }
            //无参数命令则不做参数处理
            if (!Object.Equals(commandParameters, null) && commandParameters.Count > 0)
            {
                for (int i = 0; i < commandParameters.Count; i++)
                {
                    // The command's parameter list starts empty, so index `i` here always refers
                    // to the parameter just added; its direction is copied so output or return
                    // values can be declared. For text commands, OLE DB binds parameters by
                    // position, so their order must match the placeholders.
                    cmd.Parameters.AddWithValue(commandParameters[i].ParameterName, commandParameters[i].Value);
					cmd.Parameters[i].Direction = commandParameters[i].Direction;
                }
            }
        }
        #endregion

        #region GetSchema

        /// <summary>
        /// 方案内容提要,局部概要,要点提示GetSchema
        /// </summary>
        /// <param name="collectionName"></param>
        /// <returns></returns>
        public override DataTable GetSchema(string collectionName)
        {
            using (OleDbConnection conn = new OleDbConnection(PersistenceProperty.ConnectionString))
            {
                try
                {
                    conn.Open();

                    // `GetSchema` returns a detached DataTable, so it remains usable after the
                    // connection is disposed.
                    return conn.GetSchema(collectionName);

                }
                catch
                {
                    conn.Close();
                    throw;
                }
            }
        }
        #endregion

		#region GetDataBase 获得系统和非系统的数据库ArrayList

		/// <summary>
		/// 获得非系统的数据库ArrayList
		/// </summary>
		/// <returns></returns>
		public override ArrayList GetDataBase()
		{
			ArrayList al = new ArrayList();

			return al;
		}

		#endregion

		#region GetTables 获取表名和ID
		/// <summary>
		/// 获取表名和ID
		/// </summary>
		/// <returns></returns>
		public override ArrayList GetTables()
		{
			// Each call opens a fresh connection; the state check just before `Open` always finds
			// it closed.
			using (OleDbConnection MyOleDbConnection = new OleDbConnection(PersistenceProperty.ConnectionString))
			{
				if (MyOleDbConnection.State == ConnectionState.Closed)
				{
					MyOleDbConnection.Open();
				}

				ArrayList al = null;

				// Three null restrictions select every catalog, schema and table name.
				DataTable dt = MyOleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null });
				al = new ArrayList();
				foreach (DataRow row in dt.Rows)
				{
					// Only rows typed "TABLE" are kept, so views and system tables are left out.
					if (row["TABLE_TYPE"].ToString() != "TABLE")
					{
						continue;
					}
					al.Add(row["TABLE_NAME"].ToString());
				}
				return al;
			}
		}

		#endregion

		#region GetColumns 获取表详细字段信息
        /// <summary>
        /// 获取表详细字段信息
        /// </summary>
        /// <param name="tablename">表tableName</param>
        /// <returns></returns>
        public override EvleRen.Data.Schema.TableMember GetColumns(string tablename)
        {
            EvleRen.Data.Schema.TableMember ret = new EvleRen.Data.Schema.TableMember();
            EvleRen.Data.Schema.KeyArrayList a_keys = new EvleRen.Data.Schema.KeyArrayList();
            EvleRen.Data.Schema.FieldArrayList a_flds = new EvleRen.Data.Schema.FieldArrayList();
            ArrayList al = new ArrayList();

            using (OleDbConnection conn = new OleDbConnection(PersistenceProperty.ConnectionString))
            {
                conn.Open();
                // Key names are collected into a keys list and also into a lookup used to flag
                // primary-key columns below; a column name reported twice would make the
                // dictionary `Add` throw.
                DataTable dt_keys = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] { null, null, tablename });
                //记录主键
                Dictionary<string, string> primaryKeys = new Dictionary<string, string>();
                foreach (DataRow row in dt_keys.Rows)
                {
                    Key key = new Key();
                    key.Name = row["COLUMN_NAME"].ToString();
                    al.Add(key.Name);
                    a_keys.Add(key);
                    primaryKeys.Add(key.Name, String.Empty);
                }

                //填充schema
                DataSet ds = ExecuteDataset("select * from [" + (tablename ?? String.Empty).Replace("]", "]]") + "] where 1=2", "Table");
                // The zero-row query above returns column metadata only, and each column's .NET
                // type name is stored here by column name for `CSType`.
                Dictionary<string, string> DicSchema = new Dictionary<string, string>();
                foreach (DataColumn dc in ds.Tables[0].Columns)
                {
                    DicSchema.Add(dc.ColumnName, dc.DataType.ToString());
                }


                // Restricting the third position to `tablename` limits the rowset to this table's
                // columns.
                DataTable dt_columns = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, tablename });//如果不加此限制,会把所有表的字段全部查出新
                // Sorting by ordinal position keeps the fields in table-definition order before
                // keys are moved.
                foreach (DataRow row in dt_columns.Select("", "ordinal_position asc"))
                {
                    EvleRen.Data.Schema.Fieldex f = new EvleRen.Data.Schema.Fieldex();
                    // `IS_NULLABLE` and `ORDINAL_POSITION` are converted directly, so these schema
                    // columns must be non-null.
                    f.IsNull = Convert.ToBoolean(row["IS_NULLABLE"]);
                    f.Ordinal = Convert.ToInt32(row["ORDINAL_POSITION"]);
                    //字段名
                    string ColumnName = row["COLUMN_NAME"].ToString();
                    f.Name = ColumnName;

                    //默认值
                    f.DefaultValue = row["COLUMN_DEFAULT"].ToString();

                    f.Desc = ColumnName;

                    if (primaryKeys.ContainsKey(ColumnName))
                    {
                        f.IsPrimary = true;
                        f.Update = false;

                    }
                    else
                    {
                        f.IsPrimary = false;

                    }


                    // `DATA_TYPE` holds an OLE DB type code, cast to `OleDbType`; types not listed
                    // keep whatever `DataType` the new field had.
                    switch ((OleDbType)Convert.ToInt32(row["DATA_TYPE"]))
                    {
                        case OleDbType.Integer:
                            f.DataType = "int";
                            f.DataType = "数字";
                            // A non-nullable integer without a default is marked as an identity
                            // column: excluded from insert and update, and given "0" as a default
                            // when none was read.
                            if (!Convert.ToBoolean(row["COLUMN_HASDEFAULT"]) && !f.IsNull)
                            {
                                f.IsIdentity = true;
                                f.DataType = "自动增长";
                                f.Update = false;
                                f.Insert = false;
                                if (f.DefaultValue == "")
                                {
                                    f.DefaultValue = "0";
                                }
                            }
                            break;
                        case OleDbType.Date:
                            f.DataType = "datetime";
                            f.DataType = "日期";
                            break;
                        case OleDbType.Binary:
                            f.DataType = "image";
                            break;
                        case OleDbType.WChar:
                            // `flags >> 7` equals 1 only for flag values 128 through 255: 234
                            // gives 1 and maps to long text (备注), while 106 gives 0 and maps to
                            // 文本.
                            int flags = Convert.ToInt32(row["COLUMN_FLAGS"]);
                            if ((flags >> 7) == 1)//大文本类型
                            {
                                f.DataType = "备注";
                            }
                            else//nvarchar
                            {
                                f.DataType = "文本";
                            }
                            break;
                        case OleDbType.Boolean:
                            f.DataType = "bit";
                            break;
                        default:
                            break;
                    }
                    //CSType
                    f.CSType = DicSchema[f.Name];
                    f.Parent = tablename;
                    // A null maximum length, as for numeric and date columns, becomes 0.
                    f.Length = Convert.ToInt32(row["CHARACTER_MAXIMUM_LENGTH"] == DBNull.Value ? 0 : row["CHARACTER_MAXIMUM_LENGTH"]);

                    a_flds.Add(f);
                }

                // Walking backwards moves each primary key to the end without skipping items. For
                // example, [Id(pk), Name, Age] becomes [Name, Age, Id], and two keys [A(pk),
                // B(pk), C] end as [C, B, A], with the keys in reversed order.
                for (int i = a_flds.Count - 1; i >= 0; i--)
                {
                    if (a_flds[i].IsPrimary)
                    {
                        Fieldex f = a_flds[i];
                        a_flds.RemoveAt(i);
                        a_flds.Add(f);
                    }
                }

                //初始化
                ret.Keys = a_keys;
                ret.Fields = a_flds;
            }
            return ret;
        }
		#endregion

		#region IsUseful
		/// <summary>
		/// Reports whether a connection can be opened with the current connection string.
		/// </summary>
		public override bool IsUseful()
		{
			using (OleDbConnection MyOleDbConnection = new OleDbConnection(PersistenceProperty.ConnectionString))
			{
				try
				{
					if (MyOleDbConnection.State == ConnectionState.Closed)
					{
						MyOleDbConnection.Open();
					}
					// Opening is the whole test; no query is sent.
					return true;
				}
				catch
				{
					return false;
				}
				finally
				{
					// The connection is closed whether or not opening succeeded, before the
					// `using` block disposes of it.
					MyOleDbConnection.Close();
				}
			}
		}
		#endregion

	}
}
