using System;

namespace EvleRen.Common
{
    /// <summary>
    /// 字符串截取帮助类
    /// </summary>
    public class StringHelper
    {
        /// <summary>
        /// 从toindex起在src中查找begin,再在其后查找end,返回两者之间的文本
        /// </summary>
        /// <param name="begin">开始标记</param>
        /// <param name="withBegin">返回的文本是否包含开始标记</param>
        /// <param name="end">结束标记</param>
        /// <param name="withEnd">返回的文本是否包含结束标记</param>
        /// <param name="src">源文本</param>
        /// <param name="fromindex">找到时为返回文本的起始位置</param>
        /// <param name="toindex">查找起点;找到时移到结束标记之后</param>
        /// <param name="isfind">是否找到</param>
        /// <returns>找不到时返回空串,位置不变</returns>
        public static string GetText(string begin, bool withBegin, string end, bool withEnd, ref string src, ref int fromindex, ref int toindex, out bool isfind)
        {
            isfind = false;
            int beginIndex = src.IndexOf(begin, toindex, StringComparison.Ordinal);
            if (beginIndex < 0)
            {
                return string.Empty;
            }
            int textIndex = beginIndex + begin.Length;
            int endIndex = src.IndexOf(end, textIndex, StringComparison.Ordinal);
            if (endIndex < 0)
            {
                return string.Empty;
            }
            isfind = true;
            fromindex = withBegin ? beginIndex : textIndex;
            toindex = endIndex + end.Length;
            return src.Substring(fromindex, (withEnd ? toindex : endIndex) - fromindex);
        }
    }
}
