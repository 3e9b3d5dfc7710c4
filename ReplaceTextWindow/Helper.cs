/*
 * Holds the state shared by the windows: the XML config document, its file path, and an observable
 * list of original/replacement pairs. Adding or removing a pair changes the list first, then
 * SaveConfig rebuilds the configList element from the whole list and writes the file. ConfigPath
 * and a document with root//configList must therefore be set up before either call.
 */
using System.Xml;
using System.Collections.ObjectModel;

namespace ReplaceTextWindow
{
    public static class Helper 
    {
        public class ReplaceValue
        {
            public ReplaceValue(string k, string v)
            {
                Key = k;
                Value = v;
            }
            public string Key { get; set; }
            public string Value { get; set; }
        }
        public static string FolderPath { get; set; }
        public static string ConfigPath { get; set; }

        public static XmlDocument Doc { get; set; } = new XmlDocument();

        public static ObservableCollection<ReplaceValue> ReplaceAllValues { get; set; } = new ObservableCollection<ReplaceValue>();
       
        public static void SaveConfig()
        {
            var ConfigList = Doc.SelectSingleNode(@"root//configList");
            // The element is emptied before the rebuild so that entries from earlier saves are not
            // appended twice.
            ConfigList.RemoveAll();
            foreach (var item in ReplaceAllValues)
            {
                var ele = Doc.CreateElement("config");
                ele.SetAttribute("text", item.Key);
                ele.SetAttribute("replaceText", item.Value);
                ConfigList.AppendChild(ele);
            }
            Doc.Save(ConfigPath);
        }

        public static bool AddReplaceText(string key, string value)
        {
            ReplaceAllValues.Add(new ReplaceValue(key, value));
            SaveConfig();
            return true;
        }

        public static bool RemoveReplaceText(int index)
        {
            ReplaceAllValues.RemoveAt(index);
            SaveConfig();
            return true;
        }
    }
}
