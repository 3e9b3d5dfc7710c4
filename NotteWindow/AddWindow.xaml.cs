/*
 * Dialog that takes a key and value, refuses blank fields or a key already stored, and otherwise
 * passes the pair to Helper.AddNotte, which adds and saves it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace NotteWindow
{
    public partial class AddWindow : Window
    {
        public AddWindow()
        {
            InitializeComponent();
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.keyBox.Text) || string.IsNullOrWhiteSpace(this.valueBox.Text))
            {
                MessageBox.Show("不允许空的密匙内容。", "添加失败");
                return;
            }

            foreach (var node in Helper.Doc.SelectSingleNode("root//configList").ChildNodes)
            {
                // Exact, case-sensitive match on the untrimmed text against each stored result
                // attribute; every child must be an element carrying one.
                if ((node as XmlElement).Attributes["result"].Value == this.keyBox.Text)
                {
                    MessageBox.Show("已存在指定密匙。", "添加失败");
                    return;
                }
            }

            if (Helper.AddNotte(this.keyBox.Text, this.valueBox.Text))
            {
                MessageBox.Show("添加密匙内容成功！", "添加结果");
            }

        }
    }
}
