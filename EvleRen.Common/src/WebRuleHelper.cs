using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace EvleRen.Common
{
    /// <summary>
    /// 通过正则提取网页数据帮助类
    /// </summary>
    public class WebRuleHelper
    {
        /// <summary>
        /// Returns the text between the first begin marker and the end marker after it in src.
        /// </summary>
        public static string GetOneZoneString(string src, string begin, string end)
        {
            int fromindex = 0;
            int toindex = 0;
            bool isfind;
            return StringHelper.GetText(begin, false, end, false, ref src, ref fromindex, ref toindex, out isfind);
        }

        /// <summary>
        /// Repeats the rules in order over the source, one row per full pass; rules[0].Start marks
        /// where each record begins. Columns come from the named rules only.
        /// </summary>
        public static DataTable GetTableFromZone(string Zonesrc, List<ContextKey> rules, bool convertHtml)
        {
            DataTable dt = new DataTable();
            if (rules == null || rules.Count == 0)
            {
                return dt;
            }

            foreach (ContextKey ck in rules)
            {
                if (!string.IsNullOrEmpty(ck.Name))
                {
                    dt.Columns.Add(ck.Name);
                }
            }
            if (dt.Columns.Count == 0)
            {
                return dt;
            }

            int to = 0;
            int from = 0;

            DataRow dr;
            bool isfind;
            bool isfindall;
            string txt;

            while (Zonesrc.IndexOf(rules[0].Start, to) > -1)
            {
                dr = dt.NewRow();
                isfindall = true;
                foreach (ContextKey ck in rules)
                {
                    isfind = false;
                    // from and to are shared across rules, so each rule searches on from where the
                    // last one stopped.
                    txt = StringHelper.GetText(ck.Start, false, ck.End, false, ref Zonesrc, ref from, ref to, out isfind);
                    if (convertHtml)
                    {
                        txt = ConvertHtml(txt);//替换掉txt中Html的转义字符(只有请求的数据需要替换‘转义符,即参数中convertHtml为true时)
                    }
                    if (isfind && !string.IsNullOrEmpty(ck.Name))
                    {

                        dr[ck.Name] = txt;
                    }
                    if (!isfind)
                    {
                        isfindall = false;
                    }
                }
                
                // A record that misses any rule ends the scan and is not added, so a partial
                // record is lost.
                if (!isfindall)
                {
                    break;
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }


        private static string ConvertHtml(string ret)
        {
            return Regex.Replace(ret, "&#(\\d+);", new MatchEvaluator(math));
        }

        /// <summary>
        /// Turns a decimal character reference such as "&amp;#65;" into "A"; values above 65535
        /// overflow the char cast.
        /// </summary>
        public static string math(Match obj)
        {
            return ((char)int.Parse(obj.Groups[1].Value)).ToString();
        }
    }
    /// <summary>
    /// One extraction rule: the text between Start and End goes into the column Name. Rules without
    /// a name are matched but not stored.
    /// </summary>
    public class ContextKey
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string start;

        public string Start
        {
            get { return start; }
            set { start = value; }
        }
        private string end;

        public string End
        {
            get { return end; }
            set { end = value; }
        }

        public ContextKey() { }
        public ContextKey(string start)
        {
            this.name = string.Empty;
            this.start =start;
            this.end = string.Empty;
        }
        public ContextKey(string name, string start, string end)
        {
            this.name = name;
            this.start = start;
            this.end = end;
        }
    }

}
