/*
 * Shows every plugin found by PluginManager as a checkbox holding its enabled state. The user can
 * save those states back to the plugin configuration or mark the selected plugin for uninstalling.
 * Names and the path-to-enabled map are loaded once in Window_Loaded. Both buttons depend on
 * position i meaning the same plugin in pluginListBox, names and plugins. Saving sets
 * dataManager.PluginManagerData.change, which MainWindow checks after this modal window closes in
 * order to reload its plugins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

namespace Clipore
{
    /// <summary>
    /// PluginManagerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PluginManagerWindow : Window
    {
        /// <summary>
        /// Fetched in Window_Loaded and started by the close button. Storyboard_Completed is what
        /// actually closes the window, so the animation plays first.
        /// </summary>
        Storyboard CloseAnimation;

        BitmapImage CloseCH = new BitmapImage(new Uri("Resources/关闭.png", UriKind.Relative));
        BitmapImage CloseEnter = new BitmapImage(new Uri("Resources/关闭Enter.png", UriKind.Relative));
        BitmapImage ClosePres = new BitmapImage(new Uri("Resources/关闭Pres.png", UriKind.Relative));

        WpfMessageHelper wpfMessage = new WpfMessageHelper();
        PluginManager pluginManager = new PluginManager();
        List<string> names = new List<string>();
        /// <summary>
        /// Each key is the plugin path relative to the working directory, in the form
        /// Plugins\name\PluginFunc.dll.
        /// </summary>
        Dictionary<string, bool> plugins = new Dictionary<string, bool>();//插件路径，是否启用

        public PluginManagerWindow()
        {
            InitializeComponent();
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CloseAnimation = (Storyboard)Resources["Close"];
            ((Storyboard)Resources["Show"]).Begin();

            // Fills both collections in matching order, so checkbox i below belongs to dictionary
            // entry i.
            pluginManager.loadPlugin(names, plugins);
            for (int i = 0; i < names.Count; i++)
            {
                pluginListBox.Items.Add(new CheckBox() { Content = names[i], IsChecked = plugins.ElementAt(i).Value });
            }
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
            // Empties the stored plugin list, then adds one entry per plugin in order with its
            // checkbox state. IsChecked == true treats an indeterminate (null) box as disabled.
            PluginManager.docPlugin.SelectSingleNode("root/pluginList").RemoveAll();
            for (int i = 0; i < plugins.Count; i++)
            {
                pluginManager.AddPluginConfig(plugins.ElementAt(i).Key, ((CheckBox)pluginListBox.Items[i]).IsChecked == true);
            }
            // Tells MainWindow to reload its plugins once this window closes.
            dataManager.PluginManagerData.change = true;
            wpfMessage.ShowMessage("插件设置已保存。", "保存结果", false);
        }

        private void uninstallBtn_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the button does nothing, and only the selected plugin is
            // marked.
            if (pluginListBox.SelectedItem != null)
            {
                //写入卸载标记（false：不再读取插件），Clipore关闭时写入为true，下次启动时删除插件文件夹
                string pluginFolder = Path.GetDirectoryName(plugins.ElementAt(pluginListBox.SelectedIndex).Key);
                // Path.GetDirectoryName turns Plugins\A\PluginFunc.dll into Plugins\A, so the
                // marker is written beside the dll.
                File.WriteAllText(Path.Combine(pluginFolder, "unit.ctool"), bool.FalseString);
                wpfMessage.ShowMessage("插件将在下次启动软件时卸载。", "卸载插件", false);
            }
        }
        #endregion
    }
}
