namespace EvleRen.Data
{
    /// <summary>
    /// 查询参数集合
    /// </summary>
    public sealed class QueryParameterCollection : System.Collections.ArrayList
    {
        public QueryParameterCollection()
        {
        }

        public QueryParameterCollection(int capacity)
            : base(capacity)
        {
        }

        public int Add(QueryParameter value)
        {
            return (base.Add(value));
        }

        /// <summary>
        /// 按参数名和值添加参数,参数名前缀随当前数据库类型转换
        /// </summary>
        public int Add(string parameterName, object value)
        {
            return (base.Add(new QueryParameter(parameterName, value)));
        }

        public new QueryParameter this[int index]
        {
            get
            {
                return ((QueryParameter)(base[index]));
            }
            set
            {
                base[index] = value;
            }
        }
    }
}
