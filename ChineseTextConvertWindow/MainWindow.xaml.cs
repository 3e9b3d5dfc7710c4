/*
 * Keeps one conversion-direction setting (simplified or traditional) in config.xml and mirrors it
 * in two check boxes. The constructor loads that file, or creates it with true as the default,
 * then checks the matching box. Each box's click handler updates the flag and calls SaveConfig,
 * which rewrites the file from the same in-memory document.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ChineseTextConvertWindow
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        string configPath="";
        private XmlDocument doc = new XmlDocument();
        bool tranToSimplified = true;
        public MainWindow()
        {
            InitializeComponent();
            // Environment.CurrentDirectory is the process working directory, which need not be the
            // executable's folder.
            configPath = System.IO.Path.Combine(Environment.CurrentDirectory, "config.xml");
            if (File.Exists(configPath))
            {
                doc.Load(configPath);
                XmlNode rootNode = doc.SelectSingleNode("root//configs");
                if (rootNode.Attributes["tosimplified"] == null)
                {
                    XmlAttribute attribute = doc.CreateAttribute("tosimplified");
                    attribute.Value = bool.TrueString;
                    rootNode.Attributes.Append(attribute);
                }

                // On a parse failure TryParse sets the out value to false, so the default must be
                // restored to true here and written back to the file.
                if(!bool.TryParse(rootNode.Attributes["tosimplified"].Value,out tranToSimplified))
                {
                    tranToSimplified = true;
                    SaveConfig();
                }
            }
            else
            {
                // FileMode.Create makes a new file or truncates an existing one. The tree built
                // below stays in doc, so SaveConfig can later find root/configs.
                FileStream fs = new FileStream(configPath, FileMode.Create, FileAccess.ReadWrite);
                XmlNode rootElement = doc.CreateElement("root");
                XmlElement element = doc.CreateElement("configs");
                element.SetAttribute("tosimplified", bool.TrueString);
                rootElement.AppendChild(element);
                doc.AppendChild(rootElement);
                doc.Save(fs);
                fs.Close();
            }
            if (tranToSimplified)
            {
                tosimplifiedCheckBox.IsChecked = true;
            }
            else
            {
                totraditionalCheckBox.IsChecked = true;
            }
        }

        void SaveConfig()
        {
            // bool.ToString writes "True" or "False", which bool.TryParse reads back at startup.
            doc.SelectSingleNode("root//configs").Attributes["tosimplified"].Value = tranToSimplified.ToString();
            doc.Save(configPath);
        }

        private void tosimplifiedCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // A click has already toggled IsChecked. Forcing it back to true keeps this box
            // checked, and clearing the other box makes the pair act as a single choice.
            tosimplifiedCheckBox.IsChecked = tranToSimplified = true;
            totraditionalCheckBox.IsChecked =  false  ;
            SaveConfig();


        }

        private void totraditionalCheckBox_Click(object sender, RoutedEventArgs e)
        {
           
            try
            {
                totraditionalCheckBox.IsChecked = true;
                tosimplifiedCheckBox.IsChecked = tranToSimplified = false;
                
                SaveConfig();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());

            }
        }
    }
}
