/*
 * Brings a window to the foreground before a message is shown: it restores the window if
 * minimized, shows it if hidden, then activates it.
 */
using System.Windows;

namespace Clipore
{
    /// <summary>
    /// 弹出消息前将主窗口置于最前，使消息可见
    /// </summary>
    class CheckAppTop
    {
        Window window;

        public CheckAppTop(Window _window)
        {
            window = _window;
        }

        public void Check()
        {
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            if (!window.IsVisible)
            {
                window.Show();
            }
            window.Activate();
        }
    }
}
