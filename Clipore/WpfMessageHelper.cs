/*
 * Wraps MessageBox.Show into a boolean answer: true only when the result is OK, so choosing Cancel
 * in the OK/Cancel form gives false.
 */
using System.Windows;

namespace Clipore
{
    public class WpfMessageHelper
    {
        /// <summary>
        /// 显示消息框，选择确定时返回true
        /// </summary>
        /// <param name="hasCancelBtn">是否显示取消按钮</param>
        public bool ShowMessage(string text, string title, bool hasCancelBtn)
        {
            MessageBoxButton button = hasCancelBtn ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
            return MessageBox.Show(text, title, button) == MessageBoxResult.OK;
        }
    }
}
