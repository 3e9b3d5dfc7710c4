/*
 * Holds shared state: the loaded XML document, the observable list of key/value pairs and the file
 * paths. AddNotte and RemoveNotte change the list, then SaveConfig rebuilds configList from it and
 * writes the file, so the file follows the list.
 */
using System.Collections.ObjectModel;
using System.Xml;

namespace NotteWindow
{
    public static class Helper
    {
        public class NotteValue
        {
            public NotteValue(string k, string v)
            {
                Key = k;
                Value = v;
            }

            public string Key { get; set; }

            public string Value { get; set; }
        }

        public static string FolderPath { get; set; }

        public static string ConfigPath { get; set; }

        public static void SaveConfig()
        {
            // Needs Doc to already hold root with a configList inside and ConfigPath set, which
            // MainWindow's loading sets up.
            var configList = Doc.SelectSingleNode("root//configList");
            configList.RemoveAll();
            foreach (var notte in NotteAllValues)
            {
                var element = Doc.CreateElement("notte");
                element.SetAttribute("result", notte.Key);
                element.SetAttribute("data", notte.Value);
                configList.AppendChild(element);
            }

            Doc.Save(ConfigPath);
        }

        public static XmlDocument Doc { get; set; } = new XmlDocument();

        public static ObservableCollection<NotteValue> NotteAllValues { get; set; } = new ObservableCollection<NotteValue>();

        public static bool AddNotte(string key, string value)
        {
            NotteAllValues.Add(new NotteValue(key, value));
            SaveConfig();
            return true;
        }

        public static bool RemoveNotte(int index)
        {
            // An index outside 0 to Count minus one throws here, before anything is saved.
            NotteAllValues.RemoveAt(index);
            SaveConfig();
            return true;
        }
    }
}
