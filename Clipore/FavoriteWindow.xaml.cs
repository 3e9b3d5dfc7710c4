/*
 * Code-behind for a favourites window that lists saved clipboard text and lets the user copy,
 * delete or clear entries. HistoryConfig is the store: it fills the FavoriteLine list box on load,
 * and its favoriteList is indexed with the same positions as the list rows. Copy writes the chosen
 * text to the clipboard, raises CopyCheck.copyFromApp first, and reports the copy through the tray
 * icon passed to the constructor. Closing goes through the Close storyboard, whose completion
 * handler calls Close(). The buttons grow slightly while hovered through short size storyboards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Forms;


namespace Clipore
{
    /// <summary>
    /// FavoriteWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FavoriteWindow : Window
    {
        /// <summary>
        /// Three states of the close button image: normal, hovered and pressed. The mouse handlers
        /// below swap between them.
        /// </summary>
        BitmapImage CloseCH = new BitmapImage(new Uri("Resources/关闭.png", UriKind.Relative));
        BitmapImage CloseEnter = new BitmapImage(new Uri("Resources/关闭Enter.png", UriKind.Relative));
        BitmapImage ClosePres = new BitmapImage(new Uri("Resources/关闭Pres.png", UriKind.Relative));
        HistoryConfig HistoryConfig;
        Storyboard ShowAnimation;//窗体显示动画
        Storyboard CloseAnimation;//窗体关闭动画
        System.Windows.Forms.NotifyIcon notifyX;//托盘通知
        WpfMessageHelper wpfMessage = new WpfMessageHelper();
        ThemeHelper ThemeHelper;
        
        /// <summary>
        /// The tray icon is stored in notifyX so that copy confirmations can appear as balloon
        /// tips.
        /// </summary>
        public FavoriteWindow(ref System.Windows.Forms.NotifyIcon notify)
        {
            InitializeComponent();
            HistoryConfig = new HistoryConfig();
            ThemeHelper = new ThemeHelper(this, notifyX);
            ThemeHelper.ChangeTheme(Clipore.Properties.Settings.Default.Theme, true);

            // Collapses grid1 to zero height before the Show storyboard starts.
            grid1.Height = 0;
            ShowAnimation = (Storyboard)Resources["Show"];
            CloseAnimation = (Storyboard)Resources["Close"];
            notifyX = notify;
            ShowAnimation.Begin();
        }

        private void CloseBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)//符合按钮的鼠标进入态
        {
            CloseBtn.Source = CloseEnter;
        }

        private void CloseBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)//离开态
        {
            CloseBtn.Source = CloseCH;
        }

        private void CloseBtn_MouseDown(object sender, MouseButtonEventArgs e)//鼠标按下
        {
            CloseBtn.Source = ClosePres;
        }

        private void CloseBtn_MouseUp(object sender, MouseButtonEventArgs e)//鼠标正常
        {
            CloseBtn.Source = CloseCH;
            // Releasing the mouse starts the close animation instead of closing at once.
            // Storyboard_Completed does the actual Close().
            CloseAnimation.Begin();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the list from the stored favourites and restores the copy-then-quit checkbox
            // from the saved user settings.
            HistoryConfig.ReadFavorite(FavoriteLine);
            CQChecked.IsChecked = Clipore.Properties.Settings.Default.CopyQuit;
            // Activate brings the window to the foreground and gives it focus.
            Activate();
        }
        
        private void DragMoveLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)//拖动
        {
            // The pressed colour is set before DragMove, because DragMove runs until the mouse
            // button is released.
            DragMoveLabel.Foreground = (Brush)Resources["SelectedColor"];
            DragMove();
        }

        private void DragMoveLabel_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)Resources["SelectionColor"];
        }

        private void DragMoveLabel_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)Resources["ThemeFont"];
        }

        private void FavoriteLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FavoriteLine.Items.GetItemAt(FavoriteLine.SelectedIndex);
        }

        private void ClearBtn_Click(object sender, RoutedEventArgs e)
        {
            if (FavoriteLine.SelectedItem != null)
            {
                // The store entry is removed before the list row. Removing the selected row first
                // would reset SelectedIndex to -1 before the store could use it. Removing the same
                // index from both keeps favoriteList and the rows in the same order.
                HistoryConfig.RemoveFavorite(FavoriteLine.SelectedIndex);
                FavoriteLine.Items.RemoveAt(FavoriteLine.SelectedIndex);
            }
        }

        private void ClearAllBtn_Click(object sender, RoutedEventArgs e)
        {
            if (wpfMessage.ShowMessage("是否清除全部收藏文本？", "确认清除", true))
            {
                HistoryConfig.RemoveAllFavorite();
                // Reloads the list from the now-empty store so the display matches it.
                HistoryConfig.ReadFavorite(FavoriteLine);
            }
        }

        private void CopyBtn_Click(object sender, RoutedEventArgs e)
        {
            if (FavoriteLine.SelectedItem != null)
            {
                string message = "已复制 \"文本\" 到剪贴板。";
                // Uses the list row index directly as the index into favoriteList, so this relies
                // on both having the same order.
                string copyStr = HistoryConfig.favoriteList[FavoriteLine.SelectedIndex];
                // The flag is raised before the clipboard write, so it is already set when the
                // clipboard content changes.
                CopyCheck.copyFromApp = true;
                System.Windows.Clipboard.SetDataObject(copyStr);
                // Shows the confirmation balloon on the tray icon with a 2400 ms timeout.
                notifyX.ShowBalloonTip(2400, "提醒：", message, ToolTipIcon.Info);
                // IsChecked is a nullable bool, so the comparison with true treats both null and
                // false as "stay open".
                if (CQChecked.IsChecked == true)
                {
                    CloseAnimation.Begin();
                }
            }
        }

        private void CQChecked_Checked(object sender, RoutedEventArgs e)
        {
            Clipore.Properties.Settings.Default.CopyQuit = (bool)CQChecked.IsChecked;
            // Save writes the changed setting to disk so it is still set on the next launch.
            Clipore.Properties.Settings.Default.Save();
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Mode 0 grows the button to 62×21 and mode 1 returns it to 60×20, each over 18 ms. Any
        /// other mode leaves To unset.
        /// </summary>
        public void ButtonStoryboard(System.Windows.Controls.Button button, int mode)//按钮动画
        {
            Storyboard storyboard = new Storyboard();
            DoubleAnimation heightChange = new DoubleAnimation();
            DoubleAnimation widthChange = new DoubleAnimation();
            heightChange.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 18));
            widthChange.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 18));
            Storyboard.SetTarget(heightChange, button); Storyboard.SetTarget(widthChange, button);
            Storyboard.SetTargetProperty(heightChange, new PropertyPath("Height"));
            Storyboard.SetTargetProperty(widthChange, new PropertyPath("Width"));
            switch (mode)
            { 
                case 0:
                    heightChange.To = 21; widthChange.To = 62;
                    break;
                case 1:
                    heightChange.To = 20; widthChange.To = 60;
                    break;
            }
            storyboard.Children.Add(heightChange);
            storyboard.Children.Add(widthChange);
            // The storyboard is started with the button as its containing object.
            storyboard.Begin(button);
        }

        private void ClearBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ButtonStoryboard(ClearBtn, 0);
        }

        private void ClearBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ButtonStoryboard(ClearBtn, 1);
        }

        private void ClearAllBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ButtonStoryboard(ClearAllBtn, 0);
        }

        private void ClearAllBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ButtonStoryboard(ClearAllBtn, 1);
        }

        private void CopyBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ButtonStoryboard(CopyBtn, 0);
        }

        private void CopyBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ButtonStoryboard(CopyBtn, 1);
        }
    }
}
