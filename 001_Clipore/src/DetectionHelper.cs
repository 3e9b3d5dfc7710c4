using System;
using System.Xml;
using System.IO;

namespace Clipore
{
    class DetectionHelper
    {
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
                FileStream Stream = new FileStream(configPath, FileMode.Create, FileAccess.ReadWrite);
                Stream.Close();
                XmlElement root = DetectionDocument.CreateElement("root");
                DetectionDocument.AppendChild(root);
                XmlElement element = DetectionDocument.CreateElement("dataList");
                root.AppendChild(element);
                DetectionDocument.Save(configPath);


            }
        }

        public void Add(String args,int index)
        {
            XmlNode EmoticonNode = (XmlNode)DetectionDocument.SelectSingleNode("root//dataList");
            XmlElement element = DetectionDocument.CreateElement("data");
            element.SetAttribute("args", args);
            element.SetAttribute("index", index.ToString());
            EmoticonNode.AppendChild(element);
            DetectionDocument.Save(configPath);
        }

        public void Remove(int index)
        {
            XmlNode Node = (XmlNode)DetectionDocument.SelectSingleNode("root//dataList");
            Node.RemoveChild(Node.ChildNodes[index]);
            DetectionDocument.Save(configPath);
        }

        public void RemoveAll()
        {
            XmlNode Node = (XmlNode)DetectionDocument.SelectSingleNode("root//dataList");
            Node.RemoveAll();
            DetectionDocument.Save(configPath);
        }
    }
}
