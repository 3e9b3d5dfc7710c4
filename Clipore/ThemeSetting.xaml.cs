/*
 * Theme settings dialog that works on the main window's ThemeHelper and history list box, both
 * passed in by MainWindow. On load it has ThemeHelper load the custom theme, fill the built-in
 * theme list and then fill the custom theme list. Saving hands both lists, this window and the
 * history list box to ThemeHelper.Save. The custom theme button opens the separate CustomThemeTool
 * without closing this dialog. The close button only starts the Close storyboard, and its
 * Completed handler closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

namespace Clipore
{
    /// <summary>
    /// ThemeSetting.xaml 的交互逻辑
    /// </summary>
    public partial class ThemeSetting : Window
    {
        Storyboard CloseAnimation;

        BitmapImage CloseCH = new BitmapImage(new Uri("Resources/关闭.png", UriKind.Relative));
        BitmapImage CloseEnter = new BitmapImage(new Uri("Resources/关闭Enter.png", UriKind.Relative));
        BitmapImage ClosePres = new BitmapImage(new Uri("Resources/关闭Pres.png", UriKind.Relative));

        ThemeHelper themeHelper;//主窗口的主题
        /// <summary>
        /// The main window's history list box, kept only to be passed on by ref to
        /// ThemeHelper.Save.
        /// </summary>
        ListBox historyListBox;

        internal ThemeSetting(ThemeHelper _themeHelper, ListBox listBox)
        {
            InitializeComponent();
            themeHelper = _themeHelper;
            historyListBox = listBox;
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The Close storyboard is looked up here, so the close button depends on the window
            // having loaded first.
            CloseAnimation = (Storyboard)Resources["Close"];
            ((Storyboard)Resources["Show"]).Begin();

            // These three ThemeHelper calls run on every load of the dialog, in this order.
            themeHelper.LoadCustomTheme();
            themeHelper.ThemeSettingLoaded(ref ThemeList, this);
            themeHelper.LoadCustomThemeListbox(CustomThemeList);
        }
        //标题控制
        #region 拖动
        private void DragMoveLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)Resources["SelectedColor"];
            DragMove();
        }

        private void DragMoveLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)Resources["SelectionColor"];
        }

        private void DragMoveLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)Resources["ThemeFont"];
        }
        #endregion
        //关闭窗口
        #region close
        private void CloseBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            CloseBtn.Source = CloseEnter;
        }

        private void CloseBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            CloseBtn.Source = CloseCH;
        }

        private void CloseBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CloseBtn.Source = ClosePres;
        }

        private void CloseBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            CloseBtn.Source = CloseCH;
            CloseAnimation.Begin();
        }
        #endregion

        #region 按钮
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // ThemeList, CustomThemeList and historyListBox are passed by ref, so ThemeHelper.Save
            // may replace the references held in this window's fields.
            themeHelper.Save(ref ThemeList, ref CustomThemeList, this, ref historyListBox);
        }

        private void customThemeBtn_Click(object sender, RoutedEventArgs e)
        {
            // The tool is shown modeless, so this dialog stays open while it is in use.
            new CustomThemeTool().Show();
        }
        #endregion
    }
}
