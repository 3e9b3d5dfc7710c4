/*
 * Keeps the plugin folders in the Plugins directory under the working directory in step with an
 * XML file of enabled flags in the user's personal folder. loadPluginFunc is the entry point: it
 * scans the folders, deletes any marked for removal, then loads or creates the XML and matches the
 * two into parallel name and path lists. loadPlugin builds on it to pair each path with its stored
 * flag. AddPluginConfig appends to the document left in memory, and GetPlugin creates a plugin
 * object from one entry of the resulting dictionary.
 */
using AppPlugins;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Clipore
{
    class PluginManager
    {


        #region 路径        
        private string pluginConfigFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.Personal),
            "Clipore",
            "pluginConfig.xml");
        #endregion
        #region 变量
        /// <summary>
        /// Static, so every PluginManager instance reads and writes the same document;
        /// loadPluginFunc fills it and the other methods rely on that.
        /// </summary>
        public static XmlDocument docPlugin = new XmlDocument();
        WpfMessageHelper WpfMessage = new WpfMessageHelper();
        #endregion

        #region 插件管理
        public void ExistsFolderPlugin()
        {
            // Relative path, so the folder is resolved against the current working directory.
            if (!Directory.Exists("Plugins"))
            {
                Directory.CreateDirectory("Plugins");
            }
        }

        public void SavePluginConfig()
        {
            //写入本地磁盘中
            docPlugin.Save(pluginConfigFilePath);
        }
        public bool ExistPluginConfig()
        {
            if (!File.Exists(pluginConfigFilePath))
                return false;
            return true;
        }
        /// <summary>
        /// 加载插件节点
        /// </summary>
        /// <param name="path"></param>
        /// <param name="enable">是否被启用，true/false</param>
        public void AddPluginConfig(string path, bool enable)
        {
            // Needs docPlugin to already hold root/pluginList, which only happens after
            // loadPluginFunc has run; otherwise pNodes is null and AppendChild throws.
            XmlNode pNodes = docPlugin.SelectSingleNode("root/pluginList");
            XmlElement xeNew = docPlugin.CreateElement("plugin");
            xeNew.SetAttribute("pluginPath", path);
            // bool.ToString writes "True" or "False", which bool.Parse in loadPlugin reads back.
            xeNew.SetAttribute("enablePlugin", enable.ToString());
            pNodes.AppendChild(xeNew);
            SavePluginConfig();
        }
        /// <summary>
        /// 加载插件函数，将插件函数名称加入到names，插件的路径加入到plugins中
        /// </summary>
        /// <param name="names"></param>
        /// <param name="plugins"></param>
        public void loadPlugin(List<string> names, Dictionary<string, bool> plugins)
        {
            List<string> list_name = new List<string>();
            List<string> list_path = new List<string>();
            loadPluginFunc(list_name, list_path);

            // The flags are read by position, so this relies on loadPluginFunc leaving the XML
            // nodes in the same order as list_path: matched nodes in XML order, then new ones
            // appended, with stale nodes removed.
            XmlNodeList xnodes = docPlugin.SelectSingleNode("root/pluginList").ChildNodes;
            for (int i = 0; i < list_path.Count; i++)
            {
                //Plugins里面存放一个unit.ctool文件时，就不读取PluginFunc.dll
                if (!File.Exists(Path.Combine(Path.GetDirectoryName(list_path[i]), "unit.ctool")))
                {
                    // A folder whose unit.ctool did not read as true still has its PluginFunc.dll
                    // listed, so it is skipped here; i still moves forward, so later entries stay
                    // paired with their own nodes.
                    names.Add(list_name[i]);
                    //获取是否开启插件
                    bool b = bool.Parse(xnodes[i].Attributes.GetNamedItem("enablePlugin").InnerText);
                    plugins.Add(list_path[i], b);
                }
            }
        }
        /// <summary>
        /// 加载插件，同时将插件的函数名称放在names变量中
        /// </summary>
        /// <param name="names"></param>
        /// <param name="plugins"></param>
        public string[] loadPluginFunc(List<string> names, List<string> plugins)
        {
            // Creates Plugins on first run so GetDirectories does not throw.
            ExistsFolderPlugin();

            //获取Plugins列表 结果为Plugins中的目录地址
            string[] pluginsPath = Directory.GetDirectories("Plugins");
            List<string> names_get = new List<string>();
            List<string> pluginPath_get = new List<string>();

            //遍历所有加载完成的插件
            foreach (var item in pluginsPath)
            {
                //检查内部是否有插件功能函数
                string file = Path.Combine(item, "PluginFunc.dll");
                string unitmoudel = Path.Combine(item, "unit.ctool");
                //检查内部是否有卸载插件模块
                if (File.Exists(unitmoudel))
                {
                    //检查L内部卸载插件模块文件是否写入为true
                    //加载插件卸载模块
                    StreamReader sr = new StreamReader(unitmoudel);
                    bool bunitmoudel = false;
                    // An empty file makes ReadLine return null, TryParse then gives false, and the
                    // folder is kept.
                    bool.TryParse(sr.ReadLine(), out bunitmoudel);
                    sr.Close();
                    //Clipore必须完成了写入操作
                    if (bunitmoudel)
                    {
                        // Once the folder is deleted, the PluginFunc.dll check below fails, so a
                        // removed plugin is never listed.
                        Directory.Delete(item, true);
                    }
                }
                //检查是否存在插件功能
                if (File.Exists(file))
                {
                    names_get.Add(new DirectoryInfo(item).Name);
                    // The path keeps the relative "Plugins" prefix from GetDirectories; this is
                    // the form stored in the XML and matched below.
                    pluginPath_get.Add(file);
                }
            }
            //存在plugin配置文件
            if (ExistPluginConfig())
            {
                //加载配置文件
                docPlugin.XmlResolver = null;
                // Load replaces whatever the static document held before.
                docPlugin.Load(pluginConfigFilePath);
                //获取xml文件中的插件列表接节点
                XmlNode pluginLists = docPlugin.SelectSingleNode(@"root//pluginList");
                //循环比对xml中的节点文件路径，将所有相同的插件节点加入到插件列表中
                for (int index = 0; index < pluginLists.ChildNodes.Count; index++)
                {
                    // Each found path is removed once matched, so it can match at most one node,
                    // and matched plugins come out in XML order.
                    for (int indexi = 0; indexi < pluginPath_get.Count; indexi++)
                    {

                        string pluginsPath_xml = pluginLists.ChildNodes[index].Attributes.GetNamedItem("pluginPath").InnerText;
                        if (pluginPath_get[indexi] == pluginsPath_xml)
                        {
                            names.Add(names_get[indexi]);
                            plugins.Add(pluginPath_get[indexi]);
                            names_get.RemoveAt(indexi);
                            pluginPath_get.RemoveAt(indexi);
                            break;
                        }
                    }
                }
                #region 不存在的插件节点
                // Plugins on disk that have no node yet are added as disabled and listed after the
                // matched ones.
                if (pluginPath_get.Count != 0)
                {
                    for (int index = 0; index < pluginPath_get.Count; index++)
                    {
                        XmlElement xeNew = docPlugin.CreateElement("plugin");
                        xeNew.SetAttribute("pluginPath", pluginPath_get[index]);
                        xeNew.SetAttribute("enablePlugin", bool.FalseString);
                        pluginLists.AppendChild(xeNew);
                        names.Add(names_get[index]);
                        plugins.Add(pluginPath_get[index]);
                    }
                    SavePluginConfig();
                }
                #endregion
                #region 移除不存在的插件节点
                // ChildNodes is live, so after a removal index-- makes the next sibling, now at
                // the same index, get checked.
                for (int index = 0; index < pluginLists.ChildNodes.Count; index++)
                {
                    // Matched and newly added nodes point at files that exist, so only nodes whose
                    // DLL has gone are removed here.
                    if (!File.Exists(Path.Combine(Environment.CurrentDirectory, pluginLists.ChildNodes[index].Attributes.GetNamedItem("pluginPath").InnerText)))
                    {
                        pluginLists.RemoveChild(pluginLists.ChildNodes[index]);
                        index--;
                    }
                    SavePluginConfig();
                }
                #endregion
            }
            //不存在plugin配置文件
            else
            {
                //创建节点
                XmlElement xeRoot = docPlugin.CreateElement("root");
                // Builds the empty root/pluginList structure that AddPluginConfig and loadPlugin
                // expect.
                XmlNode xePluginLists = xeRoot.AppendChild(docPlugin.CreateElement("pluginList"));

                //添加到插件节点中
                for (int index = 0; index < pluginPath_get.Count; index++)
                {
                    XmlElement xeNew = docPlugin.CreateElement("plugin");
                    xeNew.SetAttribute("pluginPath", pluginPath_get[index]);
                    xeNew.SetAttribute("enablePlugin", bool.FalseString);

                    xePluginLists.AppendChild(xeNew);
                }
                //加入到doc文档容器中
                docPlugin.AppendChild(xeRoot);


                //创建配置文件并写入
                FileStream file = new FileStream(pluginConfigFilePath, FileMode.Create, FileAccess.ReadWrite);
                file.Close();
                SavePluginConfig();

                // With no earlier config, the folder scan order is the order used.
                names.AddRange(names_get);
                plugins.AddRange(pluginPath_get);
            }
            // This is the directory list taken before any deletions, so it can include folders
            // removed above.
            return pluginsPath;
        }
        #endregion
        #region 获得插件功能类
        /// <summary>
        /// index picks an entry by the dictionary's enumeration order; the key is a relative DLL
        /// path that is joined to locationApp, because Assembly.LoadFile needs a full path.
        /// </summary>
        public IAppPlugins GetPlugin(string locationApp, Dictionary<string, bool> pluginList, int index)
        {
            try
            {
                KeyValuePair<string, bool> itemg = pluginList.ElementAt(index);
                Assembly ass = Assembly.LoadFile(Path.Combine(locationApp, itemg.Key));
                Type[] tlist = ass.GetTypes();
                foreach (var tType in tlist)
                {
                    // Types are matched by the interface's name, and the first one found is
                    // created with its parameterless constructor.
                    if (tType.GetInterface("IAppPlugins") != null)
                    {
                        IAppPlugins iac = (IAppPlugins)Activator.CreateInstance(tType);
                        return iac;
                    }
                }
                // Reached only when the assembly loaded but no type implements the interface; null
                // is then returned below.
                WpfMessage.ShowMessage("读取插件功能时出现错误！", "无法读取插件功能", false);
            }
            catch (Exception)
            {
                // Covers an index out of range, a load failure, GetTypes failing, or a constructor
                // that throws.
                WpfMessage.ShowMessage("无法加载插件！", "无法加载插件error", false);
                return null;
            }
            return null;
        }
        #endregion
    }
}
