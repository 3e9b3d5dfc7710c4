/*
 * At startup it points the config path at config.xml in the current working directory, fills
 * Helper's shared list from that file or creates an empty one, and sets the list as the
 * replaceValues control's data context. Add opens AddWindow modally, and remove deletes the
 * selected row through Helper, which saves the file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using System.Xml;

namespace ReplaceTextWindow
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Helper.FolderPath = Environment.CurrentDirectory;
            Helper.ConfigPath = System.IO.Path.Combine(Helper.FolderPath, "config.xml");
            // LoadConfig runs after ConfigPath is set because it reads and writes that path.
            LoadConfig();
            replaceValues.DataContext = Helper.ReplaceAllValues;    
        }

        private void LoadConfig()
        {
            if (File.Exists(Helper.ConfigPath))
            {//加载xml
                Helper.Doc.Load(Helper.ConfigPath);
                Helper.ReplaceAllValues.Clear();
                foreach (XmlElement item in Helper.Doc.SelectSingleNode(@"root//configList").ChildNodes)
                {
                    Helper.ReplaceAllValues.Add(new Helper.ReplaceValue(item.Attributes["text"].Value, item.Attributes["replaceText"].Value));
                }
            }
            else
            {//重新生成xml
                // When the file is missing, this writes an empty root/configList document so that
                // later saves and AddWindow's duplicate check can find the configList node.
                FileStream stream = new FileStream(Helper.ConfigPath, FileMode.Create, FileAccess.ReadWrite);
                var ele = Helper.Doc.CreateElement("root");
                ele.AppendChild(Helper.Doc.CreateElement("configList"));
                Helper.Doc.AppendChild(ele);
                Helper.Doc.Save(stream);
                stream.Close();
            }
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            new AddWindow().ShowDialog();
        }

        private void removeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is removed without a selection, and SelectedIndex is used as the position in
            // Helper's list.
            if (replaceValues.SelectedItem != null)
            {
                if (Helper.RemoveReplaceText(replaceValues.SelectedIndex))
                {
                    MessageBox.Show("移除文本替换成功！", "移除结果");
                }
            }
        }
    }
}
