/*
 * Points the shared paths at config.xml in the working directory, loads it into Helper's document
 * and list, and binds the list. The file is read again each time the window is activated, so
 * returning from the add dialog refreshes the list from disk; removal goes through Helper by
 * selected index.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace NotteWindow
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Helper.FolderPath = Environment.CurrentDirectory;
            Helper.ConfigPath = Path.Combine(Helper.FolderPath, "config.xml");
            LoadConfig();

            notteValues.DataContext = Helper.NotteAllValues;
        }

        private void LoadConfig()
        {

            if (File.Exists(Helper.ConfigPath))
            {
                Helper.Doc.Load(Helper.ConfigPath);
                // Clearing before refilling keeps repeated loads from duplicating entries; each
                // configList child must be an element with result and data attributes.
                Helper.NotteAllValues.Clear();
                foreach (var node in Helper.Doc.SelectSingleNode("root//configList").ChildNodes)
                {
                    Helper.NotteAllValues.Add(new Helper.NotteValue((node as XmlElement).Attributes["result"].Value,
                        (node as XmlElement).Attributes["data"].Value));
                }
            }
            else
            {
                // With no file yet, an empty root/configList skeleton is built and written so
                // later saves and lookups find the configList node.
                var file = new FileStream(Helper.ConfigPath, FileMode.Create, FileAccess.ReadWrite);
                var element = Helper.Doc.CreateElement("root");
                element.AppendChild(Helper.Doc.CreateElement("configList"));
                Helper.Doc.AppendChild(element);
                Helper.Doc.Save(file);
                file.Close();
            }
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            LoadConfig();
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            new AddWindow().ShowDialog();
        }

        private void removeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.notteValues.SelectedItem != null)
            {
                if (Helper.RemoveNotte(this.notteValues.SelectedIndex))
                {
                    MessageBox.Show("移除密匙内容成功！", "移除结果");
                }
            }
        }
    }
}
