/*
 * Runs the main window. It registers with Windows for clipboard-update messages and passes each
 * new clipboard text or file list through DetectionHelper.CanRecord and then the enabled plugins.
 * What passes is saved into the history, which is then trimmed to the configured cap. The
 * constructor sets up shared state first (dataManager.CheckAppTop, history, theme, detection
 * rules, plugins); the clipboard hook is attached only once SourceInitialized provides a window
 * handle. Text changed by plugins is written back to the clipboard with CopyCheck.copyFromApp set,
 * so that update is not recorded again. Closing marks plugin folders for removal and shuts the
 * application down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using AppPlugins;
using Clipore.Properties;
using Clipboard = System.Windows.Clipboard;

namespace Clipore
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Message id that Windows sends to windows registered through AddClipboardFormatListener
        /// each time the clipboard content changes.
        /// </summary>
        const int WM_CLIPBOARDUPDATE = 0x031D;

        [DllImport("user32.dll")]
        static extern bool AddClipboardFormatListener(IntPtr hwnd);

        /// <summary>
        /// Each title button has three images (normal, hover, pressed), and the mouse handlers
        /// below swap between them.
        /// </summary>
        BitmapImage CloseCH = new BitmapImage(new Uri("Resources/关闭.png", UriKind.Relative));
        BitmapImage CloseEnter = new BitmapImage(new Uri("Resources/关闭Enter.png", UriKind.Relative));
        BitmapImage ClosePres = new BitmapImage(new Uri("Resources/关闭Pres.png", UriKind.Relative));
        BitmapImage MinCH = new BitmapImage(new Uri("Resources/最小化.png", UriKind.Relative));
        BitmapImage MinEnter = new BitmapImage(new Uri("Resources/最小化Enter.png", UriKind.Relative));
        BitmapImage MinPres = new BitmapImage(new Uri("Resources/最小化Pres.png", UriKind.Relative));

        System.Windows.Forms.NotifyIcon notifyIcon;//托盘图标
        HistoryConfig historyConfig;
        ThemeHelper themeHelper;
        WpfMessageHelper wpfMessage = new WpfMessageHelper();
        PluginManager pluginManager = new PluginManager();
        /// <summary>
        /// Order matters: ClipboardChanged runs these in list order, and each plugin receives the
        /// previous plugin's output.
        /// </summary>
        List<IAppPlugins> plugins = new List<IAppPlugins>();//已启用的插件

        public MainWindow()
        {
            InitializeComponent();

            notifyIcon = new System.Windows.Forms.NotifyIcon();
            notifyIcon.Icon = System.Drawing.SystemIcons.Application;
            notifyIcon.Text = "Clipore";
            notifyIcon.Visible = true;
            // The handler reads dataManager.CheckAppTop only when the icon is double-clicked, so
            // assigning it on the next line is still in time.
            notifyIcon.DoubleClick += (sender, e) => { dataManager.CheckAppTop.Check(); };

            dataManager.CheckAppTop = new CheckAppTop(this);
            historyConfig = new HistoryConfig(historyListBox);
            themeHelper = new ThemeHelper(this, notifyIcon, backgroundImageTop, backgroundImageInside, imgBorder1, imgBorder2, backgroundImageMinMode, imgBorderMinMode);
            themeHelper.ChangeTheme(Settings.Default.Theme, true);
            historyConfig.Read(historyListBox, notifyIcon);
            // Loads the detection rules that CanRecord checks every clipboard text against.
            new DetectionHelper().LoadConfig();
            LoadPlugins();

            // A window handle does not exist until SourceInitialized, so the message hook and
            // clipboard listener are registered here rather than directly in the constructor.
            SourceInitialized += (sender, e) =>
            {
                HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                source.AddHook(WndProc);
                // After this call, every clipboard change arrives in WndProc as
                // WM_CLIPBOARDUPDATE.
                AddClipboardFormatListener(source.Handle);
            };
        }

        //剪贴板监听
        #region 剪贴板
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Other messages are not marked handled, and returning zero leaves them to WPF's
            // normal processing.
            if (msg == WM_CLIPBOARDUPDATE)
            {
                ClipboardChanged();
            }
            return IntPtr.Zero;
        }

        private void ClipboardChanged()
        {
            // This flag is set just before the app writes the clipboard itself, at the end of this
            // method, so the update caused by that write is skipped here.
            if (CopyCheck.copyFromApp)
            {//软件自身的复制不记录
                CopyCheck.copyIsFiles = false;
                return;
            }
            List<string> texts = new List<string>();
            // A file drop list takes precedence over text. Copying three files gives three
            // candidate entries, one path each, and any text also on the clipboard is ignored.
            if (Clipboard.ContainsFileDropList())
            {
                foreach (string file in Clipboard.GetFileDropList())
                {
                    texts.Add(file);
                }
            }
            else if (Clipboard.ContainsText())
            {
                texts.Add(Clipboard.GetText());
            }
            // Holds only the last text a plugin changed. If plugins change two of three copied
            // paths, only the second changed path is put back on the clipboard.
            string pluginResult = null;
            foreach (string text in texts)
            {
                // Per the tests, CanRecord rejects blank text, text already in the history, and
                // text matched by a detection rule.
                if (!DetectionHelper.CanRecord(text))
                    continue;
                //插件处理
                bool save = true;
                string result = text;
                foreach (IAppPlugins plugin in plugins)
                {
                    // Each plugin starts with SAVE, so a plugin that leaves the ref argument
                    // untouched counts as keeping the entry.
                    AppSaveResult saveResult = AppSaveResult.SAVE;
                    result = plugin.PluginFunc(result, ref saveResult);
                    // One DONTSAVE from any plugin drops the entry (SAVE, DONTSAVE, SAVE gives
                    // false), but the later plugins still run.
                    save = save && saveResult == AppSaveResult.SAVE;
                }
                // The comparison is against the original text, so a chain that changes the text
                // and then restores it counts as unchanged.
                if (result != text)
                    pluginResult = result;
                if (save)
                    SaveHistory(result);
            }
            if (pluginResult != null)
            {
                // Marks the coming clipboard update as the app's own so that ClipboardChanged
                // skips it instead of running the plugins again on their own output.
                CopyCheck.copyFromApp = true;
                Clipboard.SetDataObject(pluginResult);
            }
        }

        private void SaveHistory(string text)
        {
            // Passes the full timestamp plus separate month and day strings, all formatted with
            // the current culture.
            historyConfig.Save(text, DateTime.Now.ToString(), DateTime.Now.Month.ToString(), DateTime.Now.Day.ToString());
            // Re-read so that the list box shows the new entry and historyList, which is checked
            // next, includes it.
            historyConfig.Read(historyListBox, notifyIcon);

            //记录上限
            int count = (Settings.Default.CWC + 1) * 100;
            // The cap is (CWC + 1) * 100. CWC 0 allows 100 entries, and CWC 2 allows 300, so the
            // 301st entry triggers cleanup.
            if (HistoryConfig.historyList.Count > count)
            {
                // CWC_Control 0 removes index 0, the oldest entry, repeatedly until the count is
                // back at the cap. Any other value wipes the whole history.
                if (Settings.Default.CWC_Control == 0)
                {
                    while (HistoryConfig.historyList.Count > count)
                    {
                        historyConfig.RemoveHistory(historyListBox, 0);
                    }
                }
                else
                {
                    ClearHistory();
                }
            }
        }

        private void ClearHistory()
        {
            // Re-reading after the clear makes the list box show the empty history.
            historyConfig.ClearConfig();
            historyConfig.Read(historyListBox, notifyIcon);
        }
        #endregion

        //插件
        #region 插件
        private void LoadPlugins()
        {
            // Everything is rebuilt from scratch, so a reload after the plugin manager saves does
            // not duplicate plugins or menu entries.
            plugins.Clear();
            pluginWindowListItem.Items.Clear();
            List<string> names = new List<string>();
            Dictionary<string, bool> pluginList = new Dictionary<string, bool>();
            // Fills names and pluginList together, and the loop relies on position i referring to
            // the same plugin in both, hence ElementAt(i).
            pluginManager.loadPlugin(names, pluginList);
            for (int i = 0; i < names.Count; i++)
            {
                // Disabled plugins are skipped entirely: they are not initialized, not run and get
                // no settings menu item.
                if (!pluginList.ElementAt(i).Value)
                    continue;
                IAppPlugins plugin = pluginManager.GetPlugin(Environment.CurrentDirectory, pluginList, i);
                if (plugin == null)
                    continue;
                // The key is a path relative to the working directory, such as
                // Plugins\A\PluginFunc.dll. It is combined here into the full path the plugin
                // interface expects.
                plugin.InitializePlugin(Path.Combine(Environment.CurrentDirectory, pluginList.ElementAt(i).Key));
                plugins.Add(plugin);

                MenuItem windowItem = new MenuItem() { Header = names[i] };
                // The lambda captures this iteration's plugin, so each menu item opens its own
                // plugin's window, and a new window is requested on every click.
                windowItem.Click += (sender, e) => { plugin.PluginSettingWindow().Show(); };
                pluginWindowListItem.Items.Add(windowItem);
            }
        }

        private void pluginManagerItem_Click(object sender, RoutedEventArgs e)
        {
            // The window is modal, so the flag is checked only after it closes; plugins are
            // reloaded only if its save button set the flag.
            new PluginManagerWindow().ShowDialog();
            if (dataManager.PluginManagerData.change)
            {
                // Reset so that opening the manager later without saving does not trigger a
                // reload.
                dataManager.PluginManagerData.change = false;
                LoadPlugins();
            }
        }
        #endregion

        //菜单
        #region 菜单
        private void AddFavoriteItem_Click(object sender, RoutedEventArgs e)
        {
            if (historyListBox.SelectedItem != null)
            {
                // Uses SelectedIndex directly as an index into historyList, which assumes the list
                // box rows and historyList are in the same order.
                historyConfig.SaveFavorite(HistoryConfig.historyList[historyListBox.SelectedIndex]);
            }
            else
            {
                wpfMessage.ShowMessage("请先选择要收藏的剪贴记录。", "无法收藏", false);
            }
        }

        private void FavoriteItem_Click(object sender, RoutedEventArgs e)
        {
            new FavoriteWindow(ref notifyIcon).Show();
        }

        private void FindItem_Click(object sender, RoutedEventArgs e)
        {
            new FindHistoryWindow(historyListBox).Show();
        }

        private void ThemeItem_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal, so the history is re-read only after the theme dialog has
            // closed.
            new ThemeSetting(themeHelper, historyListBox).ShowDialog();
            historyConfig.Read(historyListBox, notifyIcon);
        }

        private void DetectionDataConfigItem_Click(object sender, RoutedEventArgs e)
        {
            new DetectionDataWindow().Show();
        }

        private void ClearNow_Click(object sender, RoutedEventArgs e)
        {
            // The history is cleared only when the user confirms with OK.
            if (wpfMessage.ShowMessage("是否清理全部剪贴记录？", "立即清理", true))
            {
                ClearHistory();
            }
        }

        private void ClearSetting_Click(object sender, RoutedEventArgs e)
        {
            new ClearHistorySetting().Show();
        }
        #endregion

        //标题控制
        #region 拖动、迷你模式、最小化、关闭
        private void DragMoveLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Brushes are looked up in the window resources each time the event fires, so
            // resources replaced by a theme change take effect without rewiring.
            DragMoveLabel.Foreground = (Brush)Resources["SelectedColor"];
            // DragMove returns only after the button is released; the pressed color then stays
            // until MouseLeave resets it.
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

        private void MNBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            MNBtn.Foreground = (Brush)Resources["SelectionColor"];
        }

        private void MNBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            MNBtn.Foreground = (Brush)Resources["ThemeFont"];
        }

        private void MnBtn_Click(object sender, MouseButtonEventArgs e)
        {
            // NormalAndMin true means full size. Each click plays the Small or Normal storyboard
            // and flips the label, which shows N while in mini mode and M while at normal size.
            if (dataManager.NormalAndMin)
            {
                dataManager.NormalAndMin = false;
                ((Storyboard)Resources["Small"]).Begin();
                MNBtn.Content = "N";
            }
            else
            {
                dataManager.NormalAndMin = true;
                ((Storyboard)Resources["Normal"]).Begin();
                MNBtn.Content = "M";
            }
            // The saved theme is applied again after every switch between the two sizes.
            themeHelper.ChangeTheme(Settings.Default.Theme, true);
        }

        private void MinBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            MinBtn.Source = MinEnter;
        }

        private void MinBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            MinBtn.Source = MinCH;
        }

        private void MinBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MinBtn.Source = MinPres;
        }

        /// <summary>
        /// Minimizing happens on mouse up rather than mouse down, so the pressed image is visible
        /// while the button is held.
        /// </summary>
        private void MinBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            MinBtn.Source = MinCH;
            WindowState = WindowState.Minimized;
        }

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
            // Disposing the tray icon before shutdown removes it from the notification area.
            notifyIcon.Dispose();
            //Clipore已不再使用插件，将卸载插件模块写入为true，下次启动时删除插件文件夹
            foreach (string item in Directory.GetDirectories("Plugins"))
            {
                // Only plugin folders that already have a unit.ctool marker are changed. The
                // uninstall button writes False there, and this flips it to True; per the tests,
                // the next load deletes folders whose marker reads True. Folders without a marker
                // are left alone.
                string unitmoudel = Path.Combine(item, "unit.ctool");
                if (File.Exists(unitmoudel))
                    File.WriteAllText(unitmoudel, bool.TrueString);
            }
            System.Windows.Application.Current.Shutdown();
        }
        #endregion
    }
}
