/*
 * Tests the static helpers of NotteWindow and ReplaceTextWindow. Each test points a helper at a
 * new config.xml in the temporary folder, adds two entries, removes the first and reads the file
 * back. Notte entries are saved as notte elements with result and data attributes. Replace entries
 * are saved as config elements with text and replaceText attributes. Both kinds sit under
 * root/configList.
 */
using System.IO;
using System.Xml;
using Xunit;

namespace Tests
{
    public class NotteAndReplaceTests : TempHome
    {
        string ConfigPath => Path.Combine(Folder, "config.xml");

        //与MainWindow.LoadConfig新建的config.xml相同
        XmlDocument NewConfig()
        {
            // Writes an empty root/configList document to disk and returns the same document, so
            // the helper edits what the file holds.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<root><configList /></root>");
            doc.Save(ConfigPath);
            return doc;
        }

        XmlNodeList SavedEntries()
        {
            XmlDocument saved = new XmlDocument();
            saved.Load(ConfigPath);
            // Loads a separate copy from disk, so the assertions see what was written and not the
            // helper's in-memory document.
            return saved.SelectSingleNode("root//configList").ChildNodes;
        }

        [Fact]
        public void NotteAddedAndRemovedAreWritten()
        {
            NotteWindow.Helper.ConfigPath = ConfigPath;
            NotteWindow.Helper.Doc = NewConfig();
            // The value list is static and would otherwise keep entries from earlier tests.
            NotteWindow.Helper.NotteAllValues.Clear();

            NotteWindow.Helper.AddNotte("邮箱", "a@b.c");
            NotteWindow.Helper.AddNotte("电话", "123");
            // Removing index 0 drops 邮箱, so only the 电话 entry should remain in the file.
            NotteWindow.Helper.RemoveNotte(0);

            XmlNodeList entries = SavedEntries();
            Assert.Single(entries);
            Assert.Equal("notte", entries[0].Name);
            Assert.Equal("电话", entries[0].Attributes["result"].Value);
            Assert.Equal("123", entries[0].Attributes["data"].Value);
        }

        [Fact]
        public void ReplaceTextAddedAndRemovedAreWritten()
        {
            ReplaceTextWindow.Helper.ConfigPath = ConfigPath;
            ReplaceTextWindow.Helper.Doc = NewConfig();
            ReplaceTextWindow.Helper.ReplaceAllValues.Clear();

            ReplaceTextWindow.Helper.AddReplaceText("colour", "color");
            ReplaceTextWindow.Helper.AddReplaceText("你好", "您好");
            // Removing index 0 drops the colour entry, so only the 你好 mapping should remain.
            ReplaceTextWindow.Helper.RemoveReplaceText(0);

            XmlNodeList entries = SavedEntries();
            Assert.Single(entries);
            Assert.Equal("config", entries[0].Name);
            Assert.Equal("你好", entries[0].Attributes["text"].Value);
            Assert.Equal("您好", entries[0].Attributes["replaceText"].Value);
        }
    }
}
