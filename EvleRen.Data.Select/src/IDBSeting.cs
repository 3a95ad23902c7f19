namespace EvleRen.Data.Select
{
    /// <summary>
    /// 数据库连接设置面板
    /// </summary>
    public interface IDBSeting
    {
        /// <summary>
        /// 由面板上的输入生成连接字符串
        /// </summary>
        string GetConntectString();

        /// <summary>
        /// 把连接字符串填回面板
        /// </summary>
        void SetConntectString(string connectionString);

        /// <summary>
        /// 检查输入,不通过时不连接
        /// </summary>
        bool Check();
    }
}
