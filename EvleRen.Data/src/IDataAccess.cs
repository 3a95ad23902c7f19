/*
 * Declares the provider-neutral contract that the DB2 and SQLite classes follow, together with the
 * DatabaseType values that identify a provider and a small transaction interface. Each operation
 * comes as a family of overloads that add or drop the CommandType, a QueryParameterCollection, a
 * target DataSet and a table name. The DB2 and SQLite classes override only the fullest member of
 * each family, plus the paging ExecuteDataset and the schema members, which return catalog data as
 * DataTable, ArrayList or TableMember.
 */
using System.Data;
using System.Collections;
using System.Xml;

using EvleRen.Data.Schema;
namespace EvleRen.Data
{
    /// <summary>
    /// Each provider class reports one of these through its DatabaseType property; DB2DataAccess
    /// returns DB2 and SQLiteDataAccess returns SQLite.
    /// </summary>
    public enum DatabaseType
    {
        MSSQLServer, Oracle, OleDBSupported,
        DB2, SQLite, MySQL
    }
    public interface IDataAccess
    {
        #region Properties

        DatabaseType DatabaseType { get;}

        #endregion Properties

        #region Create Transaction

        /// <summary>
        /// In the DB2 and SQLite versions this opens a fresh connection and begins a ReadCommitted
        /// transaction, leaving the connection open for the caller to close through the
        /// transaction.
        /// </summary>
        IDbTransaction  CreateTransaction();

        #endregion Create Transaction

        #region Other

        /// <summary>
        ///  测试当前数据连接是否有效
        /// </summary>
        /// <returns></returns>
        bool IsUseful();

        #endregion Other

        #region Execute Non Query

        int ExecuteNonQuery(CommandType commandType, string commandText);

        int ExecuteNonQuery(string commandText);

        int ExecuteNonQuery(string commandText, QueryParameterCollection commandParameters);

        /// <summary>
        /// Binds each SqlStruct.ParamFields entry to a column of row and runs SqlStruct.SqlString.
        /// In the DB2 and SQLite versions, a parameter name whose second character is '_' takes the
        /// row's Original value.
        /// </summary>
        int ExecuteNonQuery(DataRow row, SqlStruct sqlStruct);

        int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterCollection commandParameters);

        /// <summary>
        /// Fullest non-query form. A null sqlStruct runs commandText with commandParameters;
        /// otherwise the row-based path runs and commandParameters receives the entries built from
        /// the row.
        /// </summary>
        int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataRow row, SqlStruct sqlStruct);

        int ExecuteNonQuery(SingleTransaction trans, string commandText, QueryParameterCollection commandParameters);

        /// <summary>
        /// Runs inside the given SingleTransaction's connection and transaction, leaving commit or
        /// rollback to the caller.
        /// </summary>
        int ExecuteNonQuery(SingleTransaction trans, CommandType commandType, string commandText, QueryParameterCollection commandParameters);

        #endregion  Execute Non Query

        #region Execute DataSet

        DataSet ExecuteDataset(CommandType commandType, string commandText);

        DataSet ExecuteDataset(string commandText);

        DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters);

        DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters);

        DataSet ExecuteDataset(CommandType commandType, string commandText, string tableName);

        DataSet ExecuteDataset(string commandText, string tableName);

        DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters, string tableName);

        DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, string tableName);


        DataSet ExecuteDataset(CommandType commandType, string commandText, DataSet ds);

        DataSet ExecuteDataset(string commandText, DataSet ds);

        DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataSet ds);

        DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds);


        DataSet ExecuteDataset(CommandType commandType, string commandText, DataSet ds, string tableName);

        DataSet ExecuteDataset(string commandText, DataSet ds, string tableName);

        /// <summary>
        /// Fullest DataSet form: it fills and returns the passed DataSet and copies Output
        /// parameter values back into commandParameters.
        /// </summary>
        DataSet ExecuteDataset(CommandType commandType, string commandText, QueryParameterCollection commandParameters, DataSet ds, string tableName);

        DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds, string tableName);


        /// <summary>
        /// Paged form: startRecord and maxRecords apply only when tableName is non-blank; otherwise
        /// every row is loaded.
        /// </summary>
        DataSet ExecuteDataset(string commandText, QueryParameterCollection commandParameters, DataSet ds, int startRecord, int maxRecords, string tableName);
        #endregion Execute DataSet

        #region Execute Reader

        IDataReader ExecuteReader(CommandType commandType, string commandText);

        IDataReader ExecuteReader(string commandText);

        /// <summary>
        /// The returned reader owns its connection, which closes when the reader is closed.
        /// </summary>
        IDataReader ExecuteReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters);

        IDataReader ExecuteReader(string commandText, QueryParameterCollection commandParameters);

        #endregion Execute Reader

        #region Execute Scalar

        object ExecuteScalar(CommandType commandType, string commandText);

        object ExecuteScalar(string commandText);

        object ExecuteScalar(CommandType commandType, string commandText, QueryParameterCollection commandParameters);

        object ExecuteScalar(string commandText, QueryParameterCollection commandParameters);

        #endregion Execute Scalar

        #region Execute XmlReader

        XmlReader ExecuteXmlReader(CommandType commandType, string commandText);

        XmlReader ExecuteXmlReader(string commandText);

        /// <summary>
        /// The SQLite version always throws, so this family only works on providers that return XML
        /// results.
        /// </summary>
        XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterCollection commandParameters);

        XmlReader ExecuteXmlReader(string commandText, QueryParameterCollection commandParameters);

        #endregion Execute XmlReader

        #region Schame

        /// <summary>
        /// 取得Schema
        /// </summary>
        /// <param name="collectionName">
        /// 名称指定要返回的架构。 如果省略 collectionName，将返回可用架构集合和有关它们的信息。
        /// DataTypes 返回受数据源支持的数据类型。
        /// Indexes 返回定义子表列的索引（如果有的话）。
        /// IndexColumns 返回受子索引中的某列约束的列名。
        /// Procedures 返回从主数据表的约束到特定子列的映射（如果有的）。
        /// ProcedureParameters 返回检索过程集所需的参数。
        /// Tables 返回数据库中包含的数据表。
        /// Views 返回数据库中包含的数据视图。
        /// </param>
        /// <returns>返回System.Data.DataTable表结构</returns>
        DataTable GetSchema(string collectionName);

        /// <summary>
        ///  得到当前连接中所有数据表信息
        /// </summary>
        /// <returns></returns>
        System.Collections.ArrayList GetTables();

        /// <summary>
        /// 获取当前连接中的所有数据库
        /// </summary>
        /// <returns></returns>
        System.Collections.ArrayList GetDataBase();

        /// <summary>
        /// 得到指定数据表中所有的字段信息--名称，类型，大小，是否可为空，备注，默认值
        /// </summary>
        /// <param name="tableName">表明</param>
        /// <returns></returns>
        TableMember GetColumns(string tableName);


        #endregion  Schame
    }

    public interface ITransaction
    {

        void Begin();

        void Commit();

        void Rollback();
    }
}
