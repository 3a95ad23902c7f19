using System.Data;
using System.Data.SqlClient;

namespace EvleRen.Data
{
	/// <summary>
	/// 数据事务
	/// </summary>
	public class SingleTransaction:ITransaction
	{
        /// <summary>
        /// Both fields are set once in a constructor and never reassigned, so one instance always
        /// wraps the same transaction and connection.
        /// </summary>
        private IDbConnection conn;
        private IDbTransaction trans;
       
        /// <summary>
        /// 获取事务对象
        /// </summary>
        public IDbTransaction Transaction
        {
            get { return trans; }
        }
        /// <summary>
        /// 获取连接对象
        /// </summary>
        public IDbConnection Connection
        {
            get { return conn; }
        }
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="trans">数据库事务</param>
		public SingleTransaction(IDbTransaction trans)
		{
            // The connection is taken from the transaction, so it is the one the transaction was
            // opened on; a null transaction throws here.
            this.trans = trans;
            conn = trans.Connection;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dataAccess">数据访问类</param>
        public SingleTransaction(IDataAccess dataAccess)
        {
            // The data access object creates the transaction, so it must be able to open a
            // connection at this point.
            trans = dataAccess.CreateTransaction();
            conn = trans.Connection;
        }

        /// <summary>
        /// 创建事务类
        /// </summary>
        /// <param name="dataaccess">数据操作类</param>
        /// <returns>事务类</returns>
        public static SingleTransaction CreateTransaction(IDataAccess dataaccess)
        {
            // Same result as the IDataAccess constructor, reached through a static helper.
            return new SingleTransaction(dataaccess.CreateTransaction());
        }

        #region ITransaction 成员

        /// <summary>
        /// 开始事务
        /// </summary>
        public void Begin()
        { 
            
        }

        /// <summary>
        /// 提交事务
        /// </summary>
        public void Commit()
        {
            // Commit and rollback go straight to the wrapped transaction; calling either twice or
            // after the other fails in the provider.
            trans.Commit();
        }

        /// <summary>
        /// 回滚事务
        /// </summary>
        public void Rollback()
        {
            trans.Rollback();
        }

        #endregion
    }
}
