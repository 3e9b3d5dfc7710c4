/*
 * Tests DetectionHelper in a temporary home folder provided by TempHome. The first load creates
 * Documents\Clipore\detection.xml, and rules added or removed afterwards stay in that file.
 * CanRecord refuses blank text, text already in the history and text caught by a rule.
 */
using System.IO;
using System.Xml;
using Clipore;
using Xunit;

namespace Tests
{
    public class DetectionHelperTests : TempHome
    {
        string ConfigPath => Path.Combine(Folder, "Documents", "Clipore", "detection.xml");

        XmlNodeList LoadRules()
        {
            // Replaces the static document before loading, so each read comes from the file and
            // not from what earlier calls left in memory.
            DetectionHelper.DetectionDocument = new XmlDocument();
            new DetectionHelper().LoadConfig();
            return DetectionHelper.DetectionDocument.SelectSingleNode("root//dataList").ChildNodes;
        }

        [Fact]
        public void RulesAddedAndRemovedStayInTheFile()
        {
            Assert.Empty(LoadRules());
            Assert.True(File.Exists(ConfigPath));

            DetectionHelper helper = new DetectionHelper();
            helper.Add("密码", 0);
            helper.Add("test", 1);
            helper.Add("abc", 0);
            // Remove(1) drops the second rule, "test", leaving 密码 and abc in insertion order.
            helper.Remove(1);

            XmlNodeList rules = LoadRules();
            Assert.Equal(2, rules.Count);
            Assert.Equal("密码", rules[0].Attributes["args"].Value);
            Assert.Equal("0", rules[0].Attributes["index"].Value);
            Assert.Equal("abc", rules[1].Attributes["args"].Value);

            helper.RemoveAll();
            Assert.Empty(LoadRules());
        }

        [Fact]
        public void CanRecordRefusesEmptyRecordedAndRuleTexts()
        {
            LoadRules();
            DetectionHelper helper = new DetectionHelper();
            helper.Add("密码", 0);
            helper.Add("test", 1);
            // historyList is static, so it is set up here and cleared at the end to keep the
            // entries out of other tests.
            HistoryConfig.historyList.Clear();
            HistoryConfig.historyList.Add("已记录");

            Assert.False(DetectionHelper.CanRecord(""));
            Assert.False(DetectionHelper.CanRecord(" \r\n"));
            Assert.False(DetectionHelper.CanRecord("已记录"));
            // A rule with index 0 rejects text containing its argument, while the index 1 rule
            // rejects only the exact text: "test" fails but "a test" passes.
            Assert.False(DetectionHelper.CanRecord("我的密码是123"));
            Assert.False(DetectionHelper.CanRecord("test"));
            Assert.True(DetectionHelper.CanRecord("a test"));
            HistoryConfig.historyList.Clear();
        }
    }
}
