using System;

namespace queryGZ
{
    /// <summary>
    /// 文本改变事件参数
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
    }
}
