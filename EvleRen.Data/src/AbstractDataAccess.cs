/*
 * Defines the base for database-specific data access classes: subclasses supply the connection,
 * transactions, schema lookups and one full overload of each execute method, and this class adds
 * connection helpers plus many shorter overloads. Every shorter overload fills in defaults and
 * forwards to a full abstract overload, so a subclass only implements the full signatures. The
 * usual defaults are CommandType.Text, null parameters, a new DataSet and a null table name. Open
 * reads DbConnection twice, so that property should return the same connection object each time
 * for its state check to match the connection it opens.
 */
using System;
using System.Data;
using System.Collections;
using System.Xml;

namespace EvleRen.Data
{
    /// <summary>
    /// DataAccess 类
    /// </summary>
    public abstract class AbstractDataAccess:IDataAccess
    {
        /// <summary>
        /// 获取数据库类型
        /// </summary>
        public abstract DatabaseType DatabaseType{ get; }

        /// <summary>
        /// 获取连接对象
        /// </summary>
        public abstract IDbConnection DbConnection { get; }

        /// <summary>
        /// 创建一个事务对象
        /// </summary>
        /// <returns>事务对象</returns>
        public abstract IDbTransaction CreateTransaction();
        
        /// <summary>
        /// 执行无查询的SQL语句 
        /// </summary>
        public abstract int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataRow row, SqlStruct sqlStruct);

        /// <summary>
        /// 在一个事务中执行语句 
        /// </summary>
        public abstract int ExecuteNonQuery(SingleTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters);

        /// <summary>
        /// 执行语句并获取查询结果 
        /// </summary>
        public abstract DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataSet ds, string tableName);
        /// <summary>
        /// Second abstract dataset overload, taking a start record and a maximum record count but
        /// no CommandType; none of the overloads below forward to it, so it is reached only by
        /// direct calls.
        /// </summary>
        public abstract DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds, int startRecord, int maxRecords, string tableName);

        /// <summary>
        /// 执行语句并获取IDataReader结果 
        /// </summary>
        public abstract IDataReader ExecuteReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters);

        /// <summary>
        /// 执行语句并获取第一行第一列 
        /// </summary>
        public abstract object ExecuteScalar(CommandType commandType, string commandText, QueryParameterCollection commandParameters);

        /// <summary>
        /// 执行语句并获取Xml结果 
        /// </summary>
        public abstract XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters);

        #region IDataAccess 成员

        /// <summary>
        /// Opens only when the state is exactly Closed; a connection that is already open,
        /// connecting, executing, fetching or Broken is left as it is, so a second call does
        /// nothing.
        /// </summary>
        public void Open()
        {
            if (this.DbConnection.State.Equals(ConnectionState.Closed))
            {
                this.DbConnection.Open();
            }
        }

        /// <summary>
        /// Closes without checking the state first, so what happens on an already closed connection
        /// is up to the provider's Close.
        /// </summary>
        public void Close()
        {
            this.DbConnection.Close();
        }

        /// <summary>
        /// True only for the Closed state; Broken or Connecting read as not closed.
        /// </summary>
        public bool IsClosed
        {
            get 
            {
                return this.DbConnection.State.Equals(ConnectionState.Closed);
            }
        }

        /// <summary>
        /// The base answer is always false; only a subclass override can report anything else.
        /// </summary>
        public virtual bool IsUseful()
        {
            return false;
        }

        public abstract DataTable GetSchema(string collectionName);

        #endregion

        #region IDataAccess 成员

        /// <summary>
        /// 获取表结构
        /// </summary>
        /// <returns>表</returns>
        public abstract ArrayList GetTables();

        /// <summary>
        /// 获取数据库
        /// </summary>
        /// <returns>数据库名</returns>
        public abstract ArrayList GetDataBase();

        /// <summary>
        /// 获取列定义
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns>列名定义</returns>
        public abstract Schema.TableMember GetColumns(string tableName);

        #endregion

        #region 重载方法
        /// <summary>
        /// The ExecuteNonQuery shortcuts below all reach the five-argument abstract overload with
        /// row and sqlStruct null, except the DataRow form and the transaction form.
        /// </summary>
        public int ExecuteNonQuery(CommandType commandType, string commandText)
        {
            return ExecuteNonQuery(commandType, commandText, null, null, null);
        }

        /// <summary>
        /// Example: ExecuteNonQuery("DELETE FROM T") becomes ExecuteNonQuery(CommandType.Text,
        /// "DELETE FROM T", null, null, null).
        /// </summary>
        public int ExecuteNonQuery(string commandText)
        {
            return ExecuteNonQuery(CommandType.Text, commandText, null, null, null);
        }

        public int ExecuteNonQuery(string commandText, QueryParameterCollection commandParameters)
        {
            return ExecuteNonQuery(CommandType.Text, commandText, commandParameters, null, null);
        }

        public int ExecuteNonQuery(DataRow row, SqlStruct sqlStruct)
        {
            // Creates an empty collection instead of passing null and leaves commandText null, so
            // row and sqlStruct are the only non-empty inputs the full overload receives.
            QueryParameterCollection parameters = new QueryParameterCollection();
            return ExecuteNonQuery(CommandType.Text, null, parameters, row, sqlStruct);
        }

        public int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            return ExecuteNonQuery(commandType, commandText, commandParameters, null, null);
        }

        /// <summary>
        /// Transaction shortcut: it forwards to the four-argument abstract overload with
        /// CommandType.Text, not to the five-argument one.
        /// </summary>
        public int ExecuteNonQuery(SingleTransaction trans, string commandText, QueryParameterCollection commandParameters)
        {
            return ExecuteNonQuery(trans, CommandType.Text, commandText, commandParameters);
        }

        /// <summary>
        /// ExecuteDataset shortcuts without a DataSet argument allocate a new DataSet on every
        /// call; those taking ds pass the caller's set through, and those without tableName pass
        /// null for it.
        /// </summary>
        public DataSet ExecuteDataset(CommandType commandType, string commandText)
        {
            return ExecuteDataset(commandType, commandText, null, new DataSet(), null);
        }

        public DataSet ExecuteDataset(string commandText)
        {
            return ExecuteDataset(CommandType.Text, commandText, null, new DataSet(), null);
        }

        public DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters)
        {
            return ExecuteDataset(commandType, commandText, commandParameters, new DataSet(), null);
        }

        public DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters)
        {
            return ExecuteDataset(CommandType.Text, commandText, commandParameters, new DataSet(), null);
        }

        public DataSet ExecuteDataset(CommandType commandType, string commandText, DataSet ds)
        {
            return ExecuteDataset(commandType, commandText, null, ds, null);
        }

        public DataSet ExecuteDataset(string commandText, DataSet ds)
        {
            return ExecuteDataset(CommandType.Text, commandText, null, ds, null);
        }

        public DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds)
        {
            return ExecuteDataset(CommandType.Text, commandText, commandParameters, ds, null);
        }

        /// <summary>
        /// Named-table forms pass tableName through with a new DataSet, so the name reaches the
        /// full overload even when no parameters are given.
        /// </summary>
        public DataSet ExecuteDataset(CommandType commandType, string commandText, string tableName)
        {
            return ExecuteDataset(commandType, commandText, null, new DataSet(), tableName);
        }

        public DataSet ExecuteDataset(string commandText, string tableName)
        {
            return ExecuteDataset(CommandType.Text, commandText, null, new DataSet(), tableName);
        }

        public DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters, string tableName)
        {
            return ExecuteDataset(commandType, commandText, commandParameters, new DataSet(),tableName);
        }

        public DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, string tableName)
        {
            return ExecuteDataset(CommandType.Text, commandText, commandParameters, new DataSet(), tableName);
        }

        public DataSet ExecuteDataset(CommandType commandType, string commandText, DataSet ds, string tableName)
        {
            return ExecuteDataset(commandType, commandText, null, ds, tableName);
        }

        public DataSet ExecuteDataset(string commandText, DataSet ds, string tableName)
        {
            return ExecuteDataset(CommandType.Text, commandText, null, ds, tableName);
        }

        public DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds, string tableName)
        {
            return ExecuteDataset(CommandType.Text, commandText, commandParameters, ds, tableName);
        }

        /// <summary>
        /// Same as the three-argument form but filling the caller's DataSet; tableName stays null.
        /// </summary>
        public DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataSet ds)
        {
            return ExecuteDataset(commandType, commandText, commandParameters, ds, null);
        }

        /// <summary>
        /// ExecuteReader shortcuts pass null parameters unless given a collection and use
        /// CommandType.Text when no type is given; the reader from the subclass is returned as is.
        /// </summary>
        public IDataReader ExecuteReader(CommandType commandType, string commandText)
        {
            return ExecuteReader(commandType, commandText, null);
        }

        public IDataReader ExecuteReader(string commandText)
        {
            return ExecuteReader(CommandType.Text, commandText, null);
        }

        public IDataReader ExecuteReader(string commandText, QueryParameterCollection commandParameters)
        {
            return ExecuteReader(CommandType.Text, commandText, commandParameters);
        }

        /// <summary>
        /// ExecuteScalar shortcuts follow the same defaults: CommandType.Text when omitted, null
        /// when no parameters are given.
        /// </summary>
        public object ExecuteScalar(CommandType commandType, string commandText)
        {
            return ExecuteScalar(commandType, commandText, null);
        }

        public object ExecuteScalar(string commandText)
        {
            return ExecuteScalar(CommandType.Text, commandText, null);
        }

        public object ExecuteScalar(string commandText, QueryParameterCollection commandParameters)
        {
            return ExecuteScalar(CommandType.Text, commandText, commandParameters);
        }

        /// <summary>
        /// ExecuteXmlReader shortcuts use the same defaults and return whatever XmlReader the
        /// abstract overload produces.
        /// </summary>
        public XmlReader ExecuteXmlReader(CommandType commandType, string commandText)
        {
            return ExecuteXmlReader(commandType, commandText, null);
        }

        public XmlReader ExecuteXmlReader(string commandText)
        {
            return ExecuteXmlReader(CommandType.Text, commandText, null);
        }

        public XmlReader ExecuteXmlReader(string commandText, QueryParameterCollection commandParameters)
        {
            return ExecuteXmlReader(CommandType.Text, commandText, commandParameters);
        }
        #endregion
    }
}
