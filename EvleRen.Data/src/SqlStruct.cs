/*
 * Carries a SQL statement with the parameter-to-column pairs used to fill it. Both the statement
 * and each parameter name are rewritten for the configured database, '@' for SQL Server and DB2
 * and ':' for the rest: the statement at construction and on every SqlString assignment, each
 * parameter name when its ParamField is built. The database type is read at that moment, so
 * objects built before it changes keep the old prefix.
 */
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace EvleRen.Data
{
    /// <summary>
    /// Sql结构类，用定义Sql语句以及参数对象
    /// </summary>
    [Serializable]
    public class SqlStruct
    {
        private string m_SqlString;                  //Sql显示
        /// <summary>
        /// The array reference is stored as given, not copied, and may be null.
        /// </summary>
        private ParamField[] m_ParamFields;          //参数数组

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <param name="paramField">类型参数</param>
        public SqlStruct(string strSql, ParamField[] paramField)
        {
            // Every ":" or "@" outside string literals is rewritten; a null strSql throws.
            if (PersistenceProperty.DatabaseType == DatabaseType.MSSQLServer 
                || PersistenceProperty.DatabaseType == DatabaseType.DB2)
            {
                m_SqlString = SLUtility.ReplacePrefix(strSql, ':', '@');
                m_ParamFields = paramField;
            }
            else
            {
                m_SqlString = SLUtility.ReplacePrefix(strSql, '@', ':');
                m_ParamFields = paramField;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SqlStruct()
        {
        }

        /// <summary>
        /// Sql 字符串
        /// </summary>
        public string SqlString
        {
            get { return m_SqlString; }
            // The setter applies the same prefix rewrite as the constructor, so SQL written with
            // ':' and assigned to a SQL Server object is stored with '@'.
            set 
            {
                if (PersistenceProperty.DatabaseType == DatabaseType.MSSQLServer
                    || PersistenceProperty.DatabaseType == DatabaseType.DB2)
                {
                    m_SqlString = SLUtility.ReplacePrefix(value, ':', '@');
                }
                else
                {
                    m_SqlString = SLUtility.ReplacePrefix(value, '@', ':');
                }
            }
        }

        /// <summary>
        /// 参数数组
        /// </summary>
        public ParamField[] ParamFields
        {
            get { return m_ParamFields; }
            set { m_ParamFields = value; }
        }
    }

    /// <summary>
    /// 参数字段
    /// </summary>
    [Serializable]
    public class ParamField
    {
        /// <summary>
        /// Parameter names are rewritten with a plain Replace of every occurrence, unlike the
        /// statement, which goes through SLUtility.ReplacePrefix.
        /// </summary>
        private string m_ParamName;                  //参数名
        private string m_FieldName;                  //参数名对应的字段名

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strParamName">参数名</param>
        /// <param name="strFieldName">字段名</param>
        public ParamField(string strParamName, string strFieldName)
        {
            if (PersistenceProperty.DatabaseType == DatabaseType.MSSQLServer
                || PersistenceProperty.DatabaseType == DatabaseType.DB2 )
            {
                // Example: ":Name" becomes "@Name" here, while the field name is kept unchanged.
                m_ParamName = strParamName.Replace(":", "@");
                m_FieldName = strFieldName;
            }
            else
            {
                m_ParamName = strParamName.Replace("@", ":");
                m_FieldName = strFieldName;
            }
        }

        /// <summary>
        /// 参数名
        /// </summary>
        public string ParamName
        {
            // Read-only: both values are fixed once the object is constructed.
            get { return m_ParamName; }
        }

        /// <summary>
        /// 数据库列名
        /// </summary>
        public string FieldName
        {
            get { return m_FieldName; }
        }
    }
}
