/*
 * Holds the data layer's settings in static fields, so everything in the process shares one
 * database name, connection string and database type, and the last assignment wins.
 */
namespace EvleRen.Data
{
    /// <summary>
    /// 持久化配置属性。
    /// </summary>
    public struct PersistenceProperty
    {
        private static string m_DatabaseName;
        /// <summary>
        /// Starts as null; OracleDataAccess reads it for every connection it opens, so it must be
        /// set before the first call.
        /// </summary>
        private static string m_ConnectionString;
        private static DatabaseType m_DatabaseType;

        /// <summary>  
        /// 数据库名称。
        /// </summary>
        public static string DatabaseName
        {
            get { return PersistenceProperty.m_DatabaseName; }
            set { PersistenceProperty.m_DatabaseName = value; }
        }

        /// <summary>  
        /// 连接字符串。
        /// </summary>
        public static string ConnectionString
        {
            get { return PersistenceProperty.m_ConnectionString; }
            set { PersistenceProperty.m_ConnectionString = value; }
        }
        /// <summary>
        /// 数据库类型
        /// </summary>
        public static DatabaseType DatabaseType
        {
            get { return PersistenceProperty.m_DatabaseType; }
            set { PersistenceProperty.m_DatabaseType = value; }
        }

    }
}
