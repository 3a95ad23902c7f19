namespace queryGZ
{
    /// <summary>
    /// 定义搜索方式
    /// </summary>
    public enum SearchMode
    {
        /// <summary>
        /// StartWith matches only text that begins with the keyword; Contains matches the keyword
        /// anywhere.
        /// </summary>
        StartWith,   //以关键字开头
        Contains     //包含关键字
    }
    /// <summary>
    /// 文本改变事件委托：在文本改变时触发
    /// </summary>
    public delegate void TextChangedEventHandle(object sender, TextChangedEventArgs e);
}
