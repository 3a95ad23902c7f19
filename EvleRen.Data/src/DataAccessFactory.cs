/*
 * Builds the data access object for the configured database by mapping
 * PersistenceProperty.DatabaseType to an assembly-qualified class name, loading that type and
 * creating it with PersistenceProperty.ConnectionString as its only constructor argument.
 */
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;


namespace EvleRen.Data
{
    /// <summary>
    /// 抽象工厂类
    /// </summary>
    public sealed class DataAccessFactory
    {
        /// <summary>
        /// The private constructor blocks instances, leaving only the static method.
        /// </summary>
        private DataAccessFactory()
        {

        }

        /// <summary>
        /// 创建数据操作对象
        /// </summary>
        /// <returns>数据访问类</returns>
        public static IDataAccess CreateDataAccess()
        {
            string typeName = "";
            switch (PersistenceProperty.DatabaseType)
            {
                case DatabaseType.MSSQLServer:
                    typeName = "EvleRen.Data.MSSqlDataAccess,EvleRen.WebDataAccess";
                    break;
                case DatabaseType.Oracle:
                    typeName = "EvleRen.Data.OracleDataAccess,EvleRen.WebDataAccess";
                    break;
                case DatabaseType.DB2:
                    typeName = "EvleRen.Data.DB2DataAccess,EvleRen.WebDataAccess";
                    break;
                case DatabaseType.OleDBSupported:
                    typeName = "EvleRen.Data.OLEDBDataAccess,EvleRen.WebDataAccess";
                    break;
                case DatabaseType.SQLite:
                    typeName = "EvleRen.Data.SQLiteDataAccess,EvleRen.WebDataAccess";
                    break;
                case DatabaseType.MySQL:
                    typeName = "EvleRen.Data.MySqlDataAccess,EvleRen.WebDataAccess";
                    break;
                // Any other database type returns null without creating anything, so callers must
                // check for null.
                default:
                    return null;
            }

            // Type.GetType returns null if the assembly or class cannot be found, and
            // CreateInstance then throws; the class needs a public constructor taking one string.
            Type type = Type.GetType(typeName);
            return (IDataAccess)Activator.CreateInstance(type, PersistenceProperty.ConnectionString);
        }
    }
}
