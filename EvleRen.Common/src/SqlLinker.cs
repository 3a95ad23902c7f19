using System;
using System.Collections.Generic;
using System.Text;

namespace EvleRen.Common
{
    /// <summary>
    /// 用于构建SQLWhere语句的类
    /// 示例:SqlLinker sqlline = new SqlLinker();
    /// sqlline.App_Like("Aab003", "1000");
    /// sqlline.Appent("AAE001 > 2012");
    /// string kk = sqlline.ToSqlString();
    /// 
    /// kk为"  (Aab003 LIKE '%1000%' )  AND  (AAE001 > 2012)  "
    /// </summary>
    public class SqlLinker
    {
        private List<string> clauses = new List<string>();

        public string LinkType
        {
            get
            {
                // _linktype is only null when the string constructor was given null, which throws
                // anyway, so this text is not returned in practice.
                if (_linktype == null)
                {
                    return "None It'sSingle";
                }

                return _linktype;
            }
            set
            {
                _linktype = value.Trim().ToUpper();
            }
        }
        private string _linktype = "AND";

        public SqlLinker()
        {
        }

        /// <summary>
        /// 在SQLWhere中使用的关键字
        /// eg:AND或OR
        /// </summary>
        /// <param name="strtype">关键字</param>
        public SqlLinker(string strtype)
        {
            _linktype = strtype.Trim().ToUpper();
        }

        #region 添加要处理的参数
        private void _appent(string sqlpath)
        {
            //包一层括号是为了逻辑清晰
            clauses.Add("(" + sqlpath + ")");
        }

        private static string EscapeValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 添加累积的表达式
        /// </summary>
        /// <param name="sqlpath">如:AAE012 > 33</param>
        public void Appent(string sqlpath)
        {
            // Raw SQL is added as given; a null text still gets through and is added as "()".
            if (sqlpath != string.Empty)
            {
                _appent(sqlpath);
            }
        }

        /// <summary>
        /// 一个累积等于操作:column='value'
        /// </summary>
        /// <param name="column">列名</param>
        /// <param name="value">值</param>
        public void App_Equ(string column, string value)
        {
            if (column == string.Empty)
            {
                throw new Exception("查询列不能为空");
            }
            // Empty values add no clause, so unused filters drop out; null values are not
            // excluded.
            if (value != string.Empty)
            {
                _appent(column + "='" + EscapeValue(value) + "'");
            }

        }
        /// <summary>
        /// 一个累积LIKE操作:column LIKE '%value%'
        /// </summary>
        /// <param name="column">列名</param>
        /// <param name="value">值</param>
        public void App_Like(string column, string value)
        {
            if (column == string.Empty)
            {
                throw new Exception("查询列不能为空");
            }
            if (value != string.Empty)
            {
                _appent(column + " LIKE '%" + EscapeValue(value) + "%'");
            }
        }


        /// <summary>
        /// 一个累积大于等于操作:column >= 'value'
        /// </summary>
        /// <param name="column"></param>
        /// <param name="value"></param>
        public void App_BigThan(string column, string value)
        {
            // Unlike App_Equ, an empty column here is ignored rather than thrown on.
            if (column == string.Empty)
            {
                return;
            }

            if (value != string.Empty)
            {
                _appent(column + " >= '" + EscapeValue(value) + "'");
            }
        }

        public void App_SmallThan(string column, string value)
        {
            if (column == string.Empty)
            {
                return;
            }
            if (value != string.Empty)
            {
                _appent(column + " <= '" + EscapeValue(value) + "'");
            }
        }
        #endregion

        /// <summary>
        /// Example: two clauses with AND give " (A) AND (B) "; no clauses give an empty string.
        /// </summary>
        public string ToSqlString()
        {
            StringBuilder allsqlpath = new StringBuilder();

            for (int i = 0; i < clauses.Count; i++)
            {
                //第一次追加前面不要添加逻辑关键字
                if (i != 0)
                {
                    allsqlpath.Append(_linktype);//添加累积条件间的逻辑连接符
                }
                allsqlpath.Append(" ");
                allsqlpath.Append(clauses[i]);
                allsqlpath.Append(" ");
            }
            return allsqlpath.ToString();
        }
    }
}
