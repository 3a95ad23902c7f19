namespace EvleRen.Data.Select
{
    /// <summary>
    /// 数据库信息:类型的显示名和连接字符串
    /// </summary>
    public class DBInfo
    {
        private string _DbType;
        private string _Dbconn;

        public DBInfo(string dbType, string dbconn)
        {
            _DbType = dbType;
            _Dbconn = dbconn;
        }

        /// <summary>
        /// 数据库类型,如"SQLite 数据库"
        /// </summary>
        public string DbType
        {
            get { return _DbType; }
            set { _DbType = value; }
        }

        /// <summary>
        /// 连接字符串
        /// </summary>
        public string Dbconn
        {
            get { return _Dbconn; }
            set { _Dbconn = value; }
        }
    }
}
