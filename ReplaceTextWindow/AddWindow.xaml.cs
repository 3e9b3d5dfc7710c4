/*
 * Handles a dialog that takes an original text and its replacement. If neither field is blank and
 * the original text is not already saved in the loaded XML config, it passes the pair to Helper,
 * which adds it to the shared list and saves the file.
 */
using System.Windows;
using System.Windows.Controls;

namespace ReplaceTextWindow
{
    /// <summary>
    /// AddWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AddWindow : Window
    {
        public AddWindow()
        {
            InitializeComponent();
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(keyBox.Text) || string.IsNullOrWhiteSpace(valueBox.Text))
            {
                MessageBox.Show("不允许空的文本替换。", "添加失败");
                return;
            }
            // The check compares against each saved config element's text attribute using exact,
            // case-sensitive equality with no trimming.
            foreach (System.Xml.XmlElement ele in Helper.Doc.SelectSingleNode(@"root//configList").ChildNodes)
            {
                if (ele.Attributes["text"].Value == keyBox.Text)
                {
                    MessageBox.Show("已存在指定原始文本。", "添加失败");
                    return;
                }
            }
            
            if (Helper.AddReplaceText(keyBox.Text, valueBox.Text))
            {
                MessageBox.Show("添加文本替换成功！", "添加结果");
            }
        }
    }
}
