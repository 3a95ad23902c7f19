/*
 * Holds one named command parameter: its name, value, direction and an Oracle type. Every
 * constructor runs init, which rewrites the name's prefix to match
 * PersistenceProperty.DatabaseType as read at construction time, while the ParameterName setter
 * stores a value without any rewriting.
 */
using System;
using System.Data;
using System.Data.OracleClient;

namespace EvleRen.Data
{
    /// <summary>
    /// 查询参数类，用于传递查询参数
    /// </summary>
    public sealed class QueryParameter
    {
        private string m_ParameterName;                  //参数名
        private object m_Value;                          //参数值
        private ParameterDirection m_Direction;          //数据方向
        /// <summary>
        /// Only the four-argument constructor stores a caller-chosen type; the other two store the
        /// cast value -1.
        /// </summary>
        private OracleType m_OrclType;                   //Oracle的数据类型  

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ParameterName">参数名</param>
        /// <param name="Value">参数值</param>
        public QueryParameter(string ParameterName, object Value)
        {
            init(ParameterName, Value);
            // The two-argument form always makes an input parameter.
            this.m_Direction = ParameterDirection.Input;
            this.m_OrclType = (OracleType)(-1);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ParameterName">参数名</param>
        /// <param name="Value">参数值</param>
        /// <param name="direction">传递参数的方向</param>
        public QueryParameter(string ParameterName, object Value, ParameterDirection direction)
        {
            init(ParameterName, Value);
            this.m_Direction = direction;
            this.m_OrclType = (OracleType)(-1);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ParameterName">参数名</param>
        /// <param name="Value">参数值</param>
        /// <param name="orclType">Oracle数据类型</param>
        /// <param name="direction">传递参数的方向</param>
        public QueryParameter(string ParameterName, object Value, OracleType orclType, ParameterDirection direction)
        {
            init(ParameterName, Value);
            this.m_Direction = direction;
            this.m_OrclType = orclType;
        }

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="ParameterName">参数名</param>
        /// <param name="Value">参数值</param>
        private void init(string ParameterName, object Value)
        {
            // SQL Server and DB2 names use '@'; every other type, including Oracle, SQLite, MySQL
            // and OLE DB, uses ':'. Example: with Oracle configured "@id" becomes ":id", and with
            // SQL Server ":id" becomes "@id". Replace swaps every occurrence, not just a leading
            // one, and a null name throws NullReferenceException.
            if (PersistenceProperty.DatabaseType == DatabaseType.MSSQLServer
                || PersistenceProperty.DatabaseType == DatabaseType.DB2)
            {
                this.m_ParameterName = ParameterName.Replace(":", "@");
                this.m_Value = Value;
            }
            else
            {
                this.m_ParameterName = ParameterName.Replace("@", ":");
                this.m_Value = Value;
            }
        }

        /// <summary>
        /// 参数名
        /// </summary>
        public string ParameterName
        {
            get { return m_ParameterName; }
            // Assigning the name here skips the prefix rewrite that init applies.
            set { m_ParameterName = value; }
        }

        /// <summary>
        /// 参数值
        /// </summary>
        public object Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>
        /// 数据传递的方向
        /// </summary>
        public ParameterDirection Direction
        {
            get { return m_Direction;}
            set { m_Direction = value; }
        }

        /// <summary>
        /// Oracle 数据类型
        /// </summary>
        public OracleType OrclType
        {
            get { return m_OrclType; }
            set { m_OrclType = value; }
        }
    }
}
