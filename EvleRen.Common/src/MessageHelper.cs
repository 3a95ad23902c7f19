using System.Windows.Forms;

namespace EvleRen.Common
{
    /// <summary>
    /// 消息框帮助类
    /// </summary>
    public class MessageHelper
    {
        private const string DefaultCaption = "系统提示";

        public static void MessageError(string text, string caption)
        {
            MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void MessageError(string text)
        {
            MessageError(text, DefaultCaption);
        }

        public static void MessageInfo(string text)
        {
            MessageBox.Show(text, DefaultCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
