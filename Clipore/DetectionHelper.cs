/*
 * Persists detection rules in detection.xml as data elements with args and index attributes under
 * root/dataList. The XmlDocument is static, so every window and the static CanRecord filter share
 * one copy. Each instance mutator changes the document and then saves it to disk.
 */
using System;
using System.Xml;
using System.IO;

namespace Clipore
{
    class DetectionHelper
    {
        /// <summary>
        /// Resolves to a Clipore folder inside the user's Personal (Documents) special folder.
        /// </summary>
        private string configPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Clipore", "detection.xml");
        public static XmlDocument DetectionDocument = new XmlDocument();
        public void LoadConfig()
        {
            if (File.Exists(configPath))
            {
                DetectionDocument.Load(configPath);
            }
            else
            {
                // When the file is missing, it is created empty, and then a root with an empty
                // dataList is built and saved over it. FileStream throws if the Clipore folder
                // does not exist.
                FileStream Stream = new FileStream(configPath, FileMode.Create, FileAccess.ReadWrite);
                Stream.Close();
                XmlElement root = DetectionDocument.CreateElement("root");
                DetectionDocument.AppendChild(root);
                XmlElement element = DetectionDocument.CreateElement("dataList");
                root.AppendChild(element);
                DetectionDocument.Save(configPath);


            }
        }

        /// <summary>
        /// Appends a rule as the last dataList child, so its position matches the list entry added
        /// after it.
        /// </summary>
        public void Add(String args,int index)
        {
            XmlNode Node = DetectionDocument.SelectSingleNode("root//dataList");
            XmlElement element = DetectionDocument.CreateElement("data");
            element.SetAttribute("args", args);
            element.SetAttribute("index", index.ToString());
            Node.AppendChild(element);
            DetectionDocument.Save(configPath);
        }

        public void Remove(int index)
        {
            XmlNode Node = DetectionDocument.SelectSingleNode("root//dataList");
            // The index is a position among the dataList children and must be within range, or the
            // lookup yields nothing to remove.
            Node.RemoveChild(Node.ChildNodes[index]);
            DetectionDocument.Save(configPath);
        }

        public void RemoveAll()
        {
            XmlNode Node = DetectionDocument.SelectSingleNode("root//dataList");
            // Removes every child rule of dataList. The dataList element itself stays, so later
            // Add calls still find it.
            Node.RemoveAll();
            DetectionDocument.Save(configPath);
        }

        /// <summary>
        /// 剪贴数据是否可以记录：为空、已有记录、包含类型(1)的检测文本或等于类型(2)的检测文本时不记录
        /// </summary>
        public static bool CanRecord(string text)
        {
            // Empty or whitespace text, and text already present in the history list, is rejected
            // before any rule is checked.
            if (string.IsNullOrWhiteSpace(text) || HistoryConfig.historyList.Contains(text))
                return false;
            foreach (XmlNode Node in DetectionDocument.SelectSingleNode("root//dataList").ChildNodes)
            {
                string args = Node.Attributes.GetNamedItem("args").InnerText;
                string index = Node.Attributes.GetNamedItem("index").InnerText;
                // Type "0" rejects text containing args, and type "1" only exact matches. With
                // args "abc", "xabcx" fails under type 0 but passes under type 1. Both comparisons
                // are case-sensitive.
                if ((index == "0" && text.Contains(args)) || (index == "1" && text == args))
                    return false;
            }
            return true;
        }
    }
}
