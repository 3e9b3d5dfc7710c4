/*
 * Tests plugin discovery and its saved configuration in the temporary working directory. A newly
 * found plugin is listed as disabled and written to Documents\Clipore\pluginConfig.xml. An enable
 * flag saved through AddPluginConfig survives a reload. An entry whose folder was deleted is
 * dropped. A folder whose unit.ctool reads True is deleted on the next load; one reading False is
 * kept but no longer listed.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Clipore;
using Xunit;

namespace Tests
{
    //空的PluginFunc.dll代表一个插件：loadPlugin只查看文件
    public class PluginManagerTests : TempHome
    {
        PluginManager pluginManager;
        List<string> names = new List<string>();
        Dictionary<string, bool> plugins = new Dictionary<string, bool>();

        //在临时HOME设好之后创建，使配置文件路径指向它
        public PluginManagerTests()
        {
            pluginManager = new PluginManager();
        }

        string AddPlugin(string name)
        {
            Directory.CreateDirectory(Path.Combine("Plugins", name));
            File.WriteAllText(Path.Combine("Plugins", name, "PluginFunc.dll"), "");
            // Returns the relative path in the same form loadPlugin uses as its dictionary key, so
            // it can be used directly for lookups.
            return Path.Combine("Plugins", name, "PluginFunc.dll");
        }

        void Load()
        {
            // Replaces the static document and empties both collections, so each load starts from
            // the file alone.
            PluginManager.docPlugin = new XmlDocument();
            names.Clear();
            plugins.Clear();
            pluginManager.loadPlugin(names, plugins);
        }

        XmlNodeList SavedConfig()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(Folder, "Documents", "Clipore", "pluginConfig.xml"));
            return doc.SelectSingleNode("root/pluginList").ChildNodes;
        }

        [Fact]
        public void NewPluginIsFoundDisabledAndEnableFlagIsKept()
        {
            string path = AddPlugin("CopyNext");
            Load();
            Assert.Equal(new[] { "CopyNext" }, names);
            Assert.False(plugins[path]);
            Assert.Equal("False", SavedConfig()[0].Attributes["enablePlugin"].Value);

            //插件管理窗口的保存
            PluginManager.docPlugin.SelectSingleNode("root/pluginList").RemoveAll();
            // Re-adds the single plugin as enabled, after clearing the list the same way the
            // manager window's save does.
            pluginManager.AddPluginConfig(path, true);

            Load();
            Assert.True(plugins[path]);
        }

        [Fact]
        public void EntryOfRemovedPluginIsDropped()
        {
            AddPlugin("A");
            string path = AddPlugin("B");
            Load();
            Assert.Equal(2, SavedConfig().Count);

            // Deleting A's folder should make the next load drop A's entry from both names and the
            // saved file.
            Directory.Delete(Path.Combine("Plugins", "A"), true);
            Load();
            Assert.Equal(new[] { "B" }, names);
            XmlNodeList config = SavedConfig();
            Assert.Single(config);
            Assert.Equal(path, config[0].Attributes["pluginPath"].Value);
        }

        [Fact]
        public void UninstallMarkerRemovesFolderOnNextLoad()
        {
            AddPlugin("A");
            AddPlugin("B");
            Load();

            // A marker reading True means the folder is deleted on load, while False keeps the
            // folder but leaves the plugin unlisted; that is why names ends up empty.
            File.WriteAllText(Path.Combine("Plugins", "A", "unit.ctool"), "True");
            File.WriteAllText(Path.Combine("Plugins", "B", "unit.ctool"), "False");
            Load();
            Assert.False(Directory.Exists(Path.Combine("Plugins", "A")));
            Assert.True(Directory.Exists(Path.Combine("Plugins", "B")));
            Assert.Empty(names);
        }
    }
}
