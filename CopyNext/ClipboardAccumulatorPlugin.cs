/*
 * Accumulates successive clipboard texts into one growing string and tells the host, per capture,
 * whether to save it. Settings live in a two-line Config.txt beside the plugin: line one is a
 * True/False flag for skipping saves, and line two is the separator placed between captures.
 * InitializePlugin must run first, since it sets the config path and loads the settings that
 * PluginFunc and the settings window read. The settings window can show or clear the accumulated
 * text, and saving rewrites the file and then reloads it.
 */
using AppPlugins;
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Copy_Next
{
    public class ClipboardAccumulatorPlugin : IAppPlugins
    {
        /// <summary>
        /// Joined captures so far; null means nothing has been captured yet or the text was just
        /// cleared.
        /// </summary>
        string nowResult;
        string nextString;
        bool dontSave;
        private string configPath = "";

        public void InitializePlugin(string PluginPath)
        {
            configPath = System.IO.Path.Combine(Path.GetDirectoryName(PluginPath), "Config.txt");
            // On first run an empty file is created and filled with defaults before it is read, so
            // ReadConfig finds both lines.
            if (File.Exists(configPath) == false)
            {
                //初始化
                FileStream fileStream = new FileStream(configPath, FileMode.Create, FileAccess.ReadWrite);
                fileStream.Close();

                EditConfig("False", "");
                ReadConfig();
            }
            else
            {
                ReadConfig();
            }
        }

        void ReadConfig()
        {
            string[] str = File.ReadAllLines(configPath);
            // Line one must parse as True or False (case-insensitive), and the file needs at least
            // two lines, or these reads throw.
            dontSave = bool.Parse(str[0]);
            nextString = str[1];
        }

        public string PluginFunc(string ClipboardResult, ref AppSaveResult appSaveResult)
        {          
            // Example: with an empty separator, captures "a" then "b" give "a" +
            // Environment.NewLine + "b"; with separator ", " they give "a, b".
            if (nowResult != null)
            {
                string newLine = Environment.NewLine;

                if (nextString != "")
                {
                    newLine = nextString;
                }

                nowResult = nowResult + newLine + ClipboardResult;
            }
            else
            {
                nowResult = ClipboardResult;
            }

            if (dontSave == false)
            {
                appSaveResult = AppSaveResult.SAVE;
            }
            else
            {
                appSaveResult = AppSaveResult.DONTSAVE;
            }

            // The host receives the whole accumulation, not only the latest capture.
            return nowResult;

        }

        private Label GetNullLabel()
        {
            return new Label();
        }

        public Window PluginSettingWindow()
        {
            Window window = new Window();
            window.Width = 200;
            window.Height = 255;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.ResizeMode = ResizeMode.NoResize;
            window.Title = "Copy Next 1.2.2";

            StackPanel stackPanel = new StackPanel();

            Label label1 = new Label() {Content = "记录剪贴数据时先追加的文本，\n空则表示记录到目前的剪贴数\n据下一行 :" };
            TextBox textbox1 = new TextBox() { Text = nextString };
            CheckBox checkbox1 = new CheckBox() { Content = "复制后剪贴数据不保存到软件", IsChecked = dontSave };
            Button button1 = new Button() { Content = "显示插件目前记录的剪贴数据" };
            Button button2 = new Button() { Content = "清除插件目前记录的剪贴数据" };
            Button button3 = new Button() { Content = "保存设置"};

            List<Control> list = new List<Control>();
            list.Add(label1);
            list.Add(textbox1);
            list.Add(GetNullLabel());
            list.Add(checkbox1);
            list.Add(button1);
            list.Add(button2);
            list.Add(button3);
            list.Add(GetNullLabel());

            button1.Click += Button1_Click;
            button2.Click += Button2_Click;
            // The check box state becomes "True" or "False" through ToString, the same form
            // ReadConfig parses back.
            button3.Click += delegate (object sender, RoutedEventArgs e) { SaveButton_Click(checkbox1.IsChecked.ToString(), textbox1.Text); };

            foreach (var item in list)
            {
                stackPanel.Children.Add(item);
            }

            window.Content = stackPanel;

            return window;
        }

        void SaveButton_Click(string check, string nextResult)
        {
            EditConfig(check, nextResult);
            MessageBox.Show("保存成功！", "保存结果");
            // Reloading makes the new settings apply to the very next capture.
            ReadConfig();
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            // After a reset to null, the next capture starts a fresh accumulation with no leading
            // separator.
            nowResult = null;
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(nowResult, "目前记录的剪贴数据");
        }

        void EditConfig(string configLine1,string configLine2)
        {
            List<string> list = new List<string>();
            list.AddRange(File.ReadAllLines(configPath));

            // Pads a short file to two lines so both indices exist; any lines past the second are
            // written back unchanged.
            while (list.Count<2)
            {
                list.Add("");
            }

            list[0] = configLine1;
            list[1] = configLine2;
          
            File.WriteAllLines(configPath, list);
        }
    }
}
