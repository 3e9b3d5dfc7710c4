/*
 * Keeps a clipboard history and a favourites list, each stored on disk as one encrypted XML line,
 * and builds WPF list box rows for them. CheckHistoryFile and CheckFavoriteFile prepare the
 * storage folder and files, Read and ReadFavorite decrypt them into XMLHistory and XMLFavorite and
 * fill a list box, and the Save and Remove methods edit the in-memory tree and write all of it
 * back. Each history row's position is shared by the XML children, the list box items,
 * ClipboardItemClass and the static lists. Border colours show hover and selection: IsSelected on
 * each ItemClass stops hover changes while that row is selected.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Specialized;
using ListBox = System.Windows.Controls.ListBox;
using Label = System.Windows.Controls.Label;
using Orientation = System.Windows.Controls.Orientation;
using Clipboard = System.Windows.Clipboard;
using Application = System.Windows.Application;

namespace Clipore
{
    class HistoryConfig
    {

        /// <summary>
        /// List box given to the second constructor; only its SelectionChanged hookup uses this
        /// field, while the other methods take the list box as a parameter.
        /// </summary>
        ListBox historyListBox;
        /// <summary>
        /// Calls dataManager.CheckAppTop.Check() before showing the message, then returns whatever
        /// WpfMessageHelper.ShowMessage returns.
        /// </summary>
        private bool ShowMessage(string text, string title, bool hasCancelBtn = false)
        {
            WpfMessageHelper message = new WpfMessageHelper();
            dataManager.CheckAppTop.Check();
            return message.ShowMessage(text, title, hasCancelBtn);
        }

        /// <summary>
        /// All three paths sit under the user's Documents folder (SpecialFolder.Personal), in the
        /// Clipore subfolder.
        /// </summary>
        string SavePath               = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Clipore"); //存储位置
        string HistoryFilePath        = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Clipore", "history.clipdat"); //存储位置
        public string FavoriteFile    = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Clipore", "favo.clipdat");

        public XmlDocument XMLHistory = new XmlDocument();

        /// <summary>
        /// These static lists are shared by every HistoryConfig instance. Read fills them in step,
        /// so index i in each matches the i-th theHistory child and the i-th list box row.
        /// </summary>
        public static List<string> historyList  = new List<string>();
        public static List<string> historyMonth = new List<string>();
        public static List<string> historyday   = new List<string>();
        /// <summary>
        /// One ItemClass per history row, in list box order; SelectionChanged and RemoveHistory
        /// index into it with list box positions.
        /// </summary>
        List<ItemClass> ClipboardItemClass      = new List<ItemClass>();
        /// <summary>
        /// Index of the currently highlighted history row; -1 means no row is highlighted, and it
        /// is reset to -1 whenever rows are removed.
        /// </summary>
        int indexClipboard                      = -1;

        public XmlDocument XMLFavorite             = new XmlDocument();
        public List<string> favoriteList           = new List<string>();
        List<ItemClass> FavoritesItemClass         = new List<ItemClass>();
        /// <summary>
        /// Same role as indexClipboard, but for the favourites list box.
        /// </summary>
        int indexFavorites                         = -1;

        public HistoryConfig()
        {

        }
        /// <summary>
        /// The handler passes the stored list box, so the selection highlight always works on
        /// historyListBox and ClipboardItemClass.
        /// </summary>
        public HistoryConfig(ListBox _historyListBox)
        {
            historyListBox = _historyListBox;

            historyListBox.SelectionChanged += (sender, e) => { ClipboardListBox_SelectionChanged(historyListBox); };
        }
        /// <summary>
        /// Prepares storage before any history read or write; callers run it before each file
        /// access so the folder and the file exist.
        /// </summary>
        public void CheckHistoryFile()
        {
            string olddirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ClipboardTool");
            // A folder named ClipboardTool in Documents is renamed to the Clipore folder, so its
            // contents become this store.
            if (Directory.Exists(olddirectory)) { Directory.Move(olddirectory, SavePath); }
            if (!Directory.Exists(SavePath)) { Directory.CreateDirectory(SavePath); }

            // A plain history.xml is converted to the encrypted history.clipdat and then deleted,
            // so the conversion happens only once.
            string oldpath = Path.Combine(SavePath, "history.xml");
            if (File.Exists(oldpath))
            {
                XmlDocument tempXml    = new XmlDocument();

                tempXml.Load(oldpath);

                string encryptTempxml = MySecurity.SEncryptString(tempXml.InnerXml);
                // FileMode.Create truncates any existing history.clipdat, so the converted data
                // fully replaces it.
                FileStream aFile      = new FileStream(HistoryFilePath, FileMode.Create, FileAccess.ReadWrite);
                StreamWriter sw       = new StreamWriter(aFile);
                sw.WriteLine(encryptTempxml);
                sw.Close();
                aFile.Close();

                File.Delete(oldpath);
            }

            // With no file present, an empty historyRoot/theHistory tree is encrypted and written,
            // so Read always finds the theHistory node.
            if (!File.Exists(HistoryFilePath))
            {
                XmlDocument newXML = new XmlDocument();
                XmlElement parent  = newXML.CreateElement("historyRoot");

                newXML.AppendChild(parent);
                XmlElement child   = newXML.CreateElement("theHistory");
                parent.AppendChild(child);

                string encryptstr  = MySecurity.SEncryptString(newXML.InnerXml);
                FileStream aFile   = new FileStream(HistoryFilePath, FileMode.Create, FileAccess.ReadWrite);
                StreamWriter sw    = new StreamWriter(aFile);
                sw.WriteLine(encryptstr);
                sw.Close();
                aFile.Close();
            }

        }
        /// <summary>
        /// Returns the live document, not a copy, so changes made by callers are written by the
        /// next SaveXMLHistory.
        /// </summary>
        public XmlDocument GetHistoryXmlDocument()
        {
            return XMLHistory;
        }
        /// <summary>
        /// Writes the whole in-memory tree as one line; Read uses ReadLine, so only the first line
        /// is read back and the encrypted text has to fit on one line.
        /// </summary>
        public void SaveXMLHistory()
        {
            string encryptstr = MySecurity.SEncryptString(XMLHistory.InnerXml);
            FileStream aFile = new FileStream(HistoryFilePath, FileMode.Create, FileAccess.ReadWrite);
            StreamWriter sw = new StreamWriter(aFile);
            sw.WriteLine(encryptstr);
            sw.Close();
            aFile.Close();
        }
        /// <summary>
        /// Adds a history element to the in-memory XMLHistory and rewrites the file. Read must have
        /// loaded XMLHistory first; CheckHistoryFile only makes sure the file exists and does not
        /// load it. Any exception, such as a missing theHistory node, ends in an "unknown:save"
        /// message.
        /// </summary>
        public void Save(string history, string time, string month, string day)
        {
            try
            {
                CheckHistoryFile();
                XmlNode root = XMLHistory.SelectSingleNode("historyRoot//theHistory");
                XmlElement xl = XMLHistory.CreateElement("history");
                xl.SetAttribute("time", time);
                xl.SetAttribute("history", history);
                // The month value is stored under the attribute name "mouth", and
                // AddHistoryListBoxItem reads it back under the same name.
                xl.SetAttribute("mouth", month);
                xl.SetAttribute("day", day);

                // Only historyList gains an entry here; no list box row, month, day or ItemClass
                // is added by this method.
                HistoryConfig.historyList.Add(history);
                root.AppendChild(xl);
                SaveXMLHistory();

            }
            catch (Exception)
            {
                ShowMessage("unknown:save", "error", false);
            }
        }
        /// <summary>
        /// Replaces the in-memory tree with the decrypted file, clears every parallel list, then
        /// rebuilds one row per theHistory child in file order.
        /// </summary>
        public void Read(ListBox listBox, NotifyIcon notifyIcon)
        {
            CheckHistoryFile();
            try
            {
                StreamReader historyFileStreamReader = new StreamReader(HistoryFilePath);
                string encryptstr = historyFileStreamReader.ReadLine();
                historyFileStreamReader.Close();
                XMLHistory.LoadXml(MySecurity.SDecryptString(encryptstr));

                XmlNodeList allChildren = XMLHistory.SelectSingleNode("historyRoot//theHistory").ChildNodes;
                listBox.Items.Clear();
                historyList.Clear();
                historyMonth.Clear();
                historyday.Clear();
                ClipboardItemClass.Clear();
                // The old highlighted index would point at rows that were just cleared, so it goes
                // back to -1.
                indexClipboard = -1;

                foreach (XmlNode item in allChildren)
                {
                    AddHistoryListBoxItem(listBox, notifyIcon, item);
                }
            }
            catch (Exception)
            {
                if (ShowMessage("一些原因无法读取剪贴记录。可能剪贴记录数据损坏或是软件升级更新了新的剪贴记录数据格式。是否清理旧剪贴记录数据以重新创建？",
                "重建剪贴记录数据文件？", true))
                {
                    File.Delete(HistoryFilePath);
                    ShowMessage("以清理剪贴记录数据文件，请重启软件以重启创建！", "请重启软件", false);
                }
                Environment.Exit(Environment.ExitCode);
            }
        }
        /// <summary>
        /// Builds one history row from an XML node: a header with time, remove and view labels,
        /// then the text, framed in two nested borders. It also adds the text, month and day to the
        /// static lists and an ItemClass to ClipboardItemClass. A node missing the history, mouth
        /// or day attribute throws a NullReferenceException, which Read catches.
        /// </summary>
        public void AddHistoryListBoxItem(ListBox listBox, NotifyIcon notifyIcon, XmlNode item)
        {
            ListBoxItem HistoryItem = new ListBoxItem();
            // Fixed outer size of each row in device-independent pixels: 400 wide by 65 high.
            double w = 400;
            int h = 65;
            string xhistory = item.Attributes.GetNamedItem("history").Value;
            string xmonth = item.Attributes.GetNamedItem("mouth").Value;
            string xday = item.Attributes.GetNamedItem("day").Value;

            var panel = new StackPanel();
            SolidColorBrush itemHeaderColor = new SolidColorBrush(ThemeHelper.HistoryColor);

            StackPanel historyHeader = new StackPanel() { Height = 26 };
            historyHeader.Orientation = Orientation.Horizontal;
            Label historyTime = new Label() { Content = item.Attributes.GetNamedItem("time"), Foreground = itemHeaderColor, FontWeight = FontWeights.Bold };
            historyHeader.Children.Add(historyTime);

            Label RemoveHistoryBtn = new Label() { Content = "X", Foreground = ThemeHelper.SelectionColor };
            Label SeeBtn = new Label() { Content = "See", Foreground  = ThemeHelper.SelectionColor };

            SeeBtn.MouseEnter += (sender, e) => { ControlLabelBtn_MouseColor(SeeBtn, ThemeHelper.SelectedColor); };
            SeeBtn.MouseLeave += (sender, e) => { ControlLabelBtn_MouseColor(SeeBtn, ThemeHelper.SelectionColor); };
            // The lambda captures the text read from the node, so the view label shows that row's
            // text even after other rows are removed.
            SeeBtn.MouseUp += (sender, e) => { SeeBtn_MouseUp(xhistory); };
            SeeBtn.ToolTip = "显示完整记录";


            RemoveHistoryBtn.MouseEnter += (sender, e) => { ControlLabelBtn_MouseColor(RemoveHistoryBtn, ThemeHelper.SelectedColor); };
            RemoveHistoryBtn.MouseLeave += (sender, e) => { ControlLabelBtn_MouseColor(RemoveHistoryBtn, ThemeHelper.SelectionColor); };
            // The row object is passed rather than an index, so RemoveHistoryBtn_MouseUp finds the
            // row's current position at click time.
            RemoveHistoryBtn.MouseUp += (sender, e) => { RemoveHistoryBtn_MouseUp(listBox, HistoryItem); };
            RemoveHistoryBtn.ToolTip = "移除记录";


            Label[] Btns = { RemoveHistoryBtn, SeeBtn };
            // The two labels start hidden and only appear while the mouse is over the row
            // (handlers below). Hidden keeps their layout space, so the header does not shift.
            foreach (Label btn in Btns) { btn.Visibility = Visibility.Hidden; }
            historyHeader.Children.Add(RemoveHistoryBtn);
            historyHeader.Children.Add(SeeBtn);

            panel.Children.Add(historyHeader);
            panel.Children.Add(new Label() { Content = xhistory, Foreground = itemHeaderColor });

            HistoryConfig.historyList.Add(xhistory);
            HistoryConfig.historyMonth.Add(xmonth);
            HistoryConfig.historyday.Add(xday);

            Border historyOutBorder = new Border();
            historyOutBorder.CornerRadius = new CornerRadius(15, 15, 15, 15);
            historyOutBorder.BorderThickness = new Thickness(1);
            historyOutBorder.Width = w;
            historyOutBorder.Height = h;

            // Inner border holding the content. Its BorderBrush is the resting outline, which
            // hover and selection turn transparent while the outer border takes the highlight
            // colour.
            Border historyBorder = new Border();
            historyBorder.CornerRadius = new CornerRadius(15, 15, 15, 15);
            historyBorder.BorderThickness = new Thickness(1);
            historyBorder.Child = panel;
            historyBorder.Background = new SolidColorBrush(Colors.Transparent);
            historyBorder.BorderBrush = ThemeHelper.SelectionColor;

            ItemClass itemClass = new ItemClass();

            itemClass.ItemBorder = historyOutBorder;
            itemClass.BorderOriginal = historyBorder;
            itemClass.ItemBorder.Child = historyBorder;


            // Hover swaps the outlines: entering makes the inner one transparent and the outer one
            // SelectedColor at thickness 1, and leaving does the reverse. BorderBackgroundChange
            // skips both while the row is selected.
            itemClass.ItemBorder.MouseEnter += (sender, e) =>
            {
                BorderBackgroundChange(itemClass,new SolidColorBrush(Colors.Transparent), ThemeHelper.SelectedColor, 1.0);
            };
            itemClass.ItemBorder.MouseLeave += (sender, e) =>
            {
                BorderBackgroundChange(itemClass,ThemeHelper.SelectionColor, new SolidColorBrush(Colors.Transparent), 1.0);
            };

            ClipboardItemClass.Add(itemClass);

            HistoryItem.MouseEnter += (sender, e) => { ListBoxItem_MouseEnterAndLeave(Btns, Visibility.Visible); };
            HistoryItem.MouseLeave += (sender, e) => { ListBoxItem_MouseEnterAndLeave(Btns, Visibility.Hidden); };
            HistoryItem.Content         = itemClass.ItemBorder;
            // Double-clicking the row copies its stored text, or the file at that path, back to
            // the clipboard.
            HistoryItem.MouseDoubleClick += (sender, e) => { CopyHistory_Click(xhistory, notifyIcon); };

            // The style comes from application resources by key, so "ListBoxItemStyle1" must be
            // defined there or the cast gets null and no style is applied.
            HistoryItem.Style = (Style)Application.Current.Resources["ListBoxItemStyle1"];
            listBox.Items.Add(HistoryItem);

        }
        /// <summary>
        /// Moves the highlight to the newly selected row. The previous row has IsSelected cleared
        /// before its reset call, because BorderBackgroundChange ignores selected rows. The new row
        /// gets the thicker 3.0 outline before IsSelected is set, for the same reason. Example: row
        /// 2 selected, user picks row 5, so row 2 returns to its resting look and row 5 gets the
        /// outline.
        /// </summary>
        private void ClipboardListBox_SelectionChanged(ListBox listBox)
        {
            // A null selection, such as after the items are cleared, leaves the current highlight
            // and index unchanged.
            if (listBox.SelectedItem != null)
            {

                if (indexClipboard > -1)
                {

                    ClipboardItemClass[indexClipboard].IsSelected = false;
                    BorderBackgroundChange(ClipboardItemClass[indexClipboard], ThemeHelper.SelectionColor, new SolidColorBrush(Colors.Transparent), 1.0);
                }

                indexClipboard = listBox.SelectedIndex;
                BorderBackgroundChange(ClipboardItemClass[indexClipboard], new SolidColorBrush(Colors.Transparent), ThemeHelper.SelectedColor, 3.0);
                ClipboardItemClass[indexClipboard].IsSelected = true;
            }
        }
        /// <summary>
        /// Sets the inner outline, then the outer outline and its thickness. It does nothing for a
        /// selected item, which keeps selection from being undone by hover.
        /// </summary>
        private void BorderBackgroundChange(ItemClass itemClass, Brush OriginalBrush, Brush SelectedBrush, double BorderThickness)
        {
            if (!itemClass.IsSelected)
            {
                itemClass.BorderOriginal.BorderBrush = OriginalBrush;
                itemClass.ItemBorder.BorderBrush     = SelectedBrush;
                itemClass.ItemBorder.BorderThickness = new Thickness(BorderThickness);
            }
        }
        private void ListBoxItem_MouseEnterAndLeave(Label[] Btns, Visibility visibility)
        {
            foreach (Label btn in Btns)
            {
                btn.Visibility = visibility;
            }
        }
        private void SeeBtn_MouseUp(string history)
        {
            dataManager.CheckAppTop.Check();
            ShowMessage(history, "全部信息",false);
        }
        private void ControlLabelBtn_MouseColor(Label button, Brush color)
        {
            button.Foreground = color;
        }
        /// <summary>
        /// IndexOf gives the row's position now, after any earlier removals, and that index is then
        /// used on every parallel list.
        /// </summary>
        private void RemoveHistoryBtn_MouseUp(ListBox listBox, ListBoxItem RemoveItem)
        {
            int itemindex = listBox.Items.IndexOf(RemoveItem);
            RemoveHistory(listBox, itemindex);
        }

        /// <summary>
        /// If the text is an existing file path, the file goes to the clipboard as a file drop list
        /// and CopyCheck.copyIsFiles is set. Otherwise the text is placed as data and
        /// CopyCheck.copyFromApp is set. The tray balloon then shows for 2400 ms, with the message
        /// changed for the file case.
        /// </summary>
        private void CopyHistory_Click(string history, NotifyIcon notifyIcon)
        {
            string Prompt = "已复制 \"文本\" 到剪贴板。";
            if (File.Exists(history))
            {
                CopyCheck.copyIsFiles = true;
                Clipboard.SetFileDropList(new StringCollection() { history });
                Prompt = "已复制 \"文件\" 到剪贴板。";
            }
            if (!File.Exists(history)) { CopyCheck.copyFromApp = true; Clipboard.SetDataObject(history); }

            notifyIcon.ShowBalloonTip(2400, "提醒", Prompt, ToolTipIcon.Info);
        }

        /// <summary>
        /// Deletes entry index from the XML tree, saves, then removes the same index from the list
        /// box, ClipboardItemClass and the three static lists. The index must be valid for all of
        /// them, otherwise ArgumentOutOfRangeException or a null RemoveChild argument results.
        /// </summary>
        public void RemoveHistory(ListBox listBox, int index)
        {
            // Resetting the highlight first keeps SelectionChanged from reading a stale index
            // after the row list shifts.
            indexClipboard = -1;
            CheckHistoryFile();
            XmlNodeList allChildren = XMLHistory.SelectSingleNode("historyRoot//theHistory").ChildNodes;
            XMLHistory.SelectSingleNode("historyRoot//theHistory").RemoveChild(allChildren.Item(index));
            SaveXMLHistory();
            listBox.Items.RemoveAt(index);
            ClipboardItemClass.RemoveAt(index);
            HistoryConfig.historyList.RemoveAt(index);
            HistoryConfig.historyMonth.RemoveAt(index);
            HistoryConfig.historyday.RemoveAt(index);
        }

        /// <summary>
        /// Empties theHistory in memory, writes it, and clears the static lists and
        /// ClipboardItemClass; the list box passed to Read is not touched here.
        /// </summary>
        public void ClearConfig()
        {
            indexClipboard = -1;
            CheckHistoryFile();
            // RemoveAll on the theHistory node drops its children and any attributes, leaving an
            // empty element that Read still finds.
            XMLHistory.SelectSingleNode("historyRoot//theHistory").RemoveAll();
            SaveXMLHistory();
            HistoryConfig.historyList.Clear();
            HistoryConfig.historyMonth.Clear();
            HistoryConfig.historyday.Clear();
            ClipboardItemClass.Clear();
        }


        /// <summary>
        /// Favourites version of CheckHistoryFile: makes sure the folder exists, converts a plain
        /// favo.xml into the encrypted favo.clipdat, and creates an empty root/favorite tree if no
        /// file is present.
        /// </summary>
        public void CheckFavoriteFile()
        {

            if (!Directory.Exists(SavePath)) { Directory.CreateDirectory(SavePath); }


            string oldpath = Path.Combine(SavePath, "favo.xml");
            if (File.Exists(oldpath))
            {
                XmlDocument tempXml = new XmlDocument();
                tempXml.Load(oldpath);

                var encryptTempxml     = MySecurity.SEncryptString(tempXml.InnerXml);
                FileStream aFile       = new FileStream(FavoriteFile, FileMode.Create, FileAccess.ReadWrite);
                StreamWriter sw        = new StreamWriter(aFile);
                sw.WriteLine(encryptTempxml);
                sw.Close();
                aFile.Close();

                File.Delete(oldpath);
            }


            if (!File.Exists(FavoriteFile))
            {
                XmlDocument newXML = new XmlDocument();
                XmlElement parent = newXML.CreateElement("root");
                newXML.AppendChild(parent);
                XmlElement child = newXML.CreateElement("favorite");
                parent.AppendChild(child);
                var encryptstr = MySecurity.SEncryptString(newXML.InnerXml);

                FileStream aFile = new FileStream(FavoriteFile, FileMode.Create, FileAccess.ReadWrite);
                StreamWriter sw = new StreamWriter(aFile);
                sw.WriteLine(encryptstr);
                sw.Close();
                aFile.Close();
            }
        }
        public XmlDocument GetFavoriteXmlDocument()
        {
            return XMLFavorite;
        }
        public void SaveXMLFavorite()
        {
            string encryptstr = MySecurity.SEncryptString(XMLFavorite.InnerXml);
            FileStream aFile = new FileStream(FavoriteFile, FileMode.Create, FileAccess.ReadWrite);
            StreamWriter sw = new StreamWriter(aFile);
            sw.WriteLine(encryptstr);
            sw.Close();
            aFile.Close();
        }
        /// <summary>
        /// Works on a fresh copy read from disk rather than on XMLFavorite. The new favo element
        /// goes straight to the file, and XMLFavorite and favoriteList only include it after
        /// ReadFavorite runs again.
        /// </summary>
        public void SaveFavorite(string text)
        {
            CheckFavoriteFile();


            XmlDocument tempXml = new XmlDocument();
            StreamReader aFile = new StreamReader(FavoriteFile);
            string encryptstr = aFile.ReadLine();
            aFile.Close();
            tempXml.LoadXml(MySecurity.SDecryptString(encryptstr));


            XmlNode root = tempXml.SelectSingleNode("root//favorite");
            XmlElement xl = tempXml.CreateElement("favo");
            xl.SetAttribute("favoriteText", text);

            root.AppendChild(xl);

            string encryptTempxml = MySecurity.SEncryptString(tempXml.InnerXml);
            FileStream newFile = new FileStream(FavoriteFile, FileMode.Create, FileAccess.ReadWrite);
            StreamWriter sw = new StreamWriter(newFile);
            sw.WriteLine(encryptTempxml);
            sw.Close();
            newFile.Close();
        }

        /// <summary>
        /// Rebuilds the favourites list box from the file: clears the lists, loads XMLFavorite
        /// through ReadFavoriteConfig, adds a SelectionChanged handler, then adds one framed row
        /// per favo element.
        /// </summary>
        public void ReadFavorite(ListBox listBox)
        {
            listBox.Items.Clear();
            FavoritesItemClass.Clear();
            favoriteList.Clear();

            CheckFavoriteFile();
            ReadFavoriteConfig();

            XmlNodeList allChildren = XMLFavorite.SelectSingleNode("root//favorite").ChildNodes;

            // The handler is added to the list box on each call to this method.
            listBox.SelectionChanged += (sender, e) => { FavoritesListBox_SelectionChanged(listBox); };

            foreach (XmlNode item in allChildren)
            {
                ListBoxItem FavoritesItem = new ListBoxItem();
                // Favourite rows are 380 by 60, with the panel itself sized to match the outer
                // border.
                double w = 380;
                int h = 60;
                var panel = new StackPanel() { Width = w, Height = h };

                string xFavorite = item.Attributes.GetNamedItem("favoriteText").Value;
                SolidColorBrush itemHeaderColor = new SolidColorBrush(ThemeHelper.HistoryColor);
                panel.Children.Add(new Label() { Content = xFavorite, Foreground = itemHeaderColor });

                Border historyOutBorder = new Border();
                historyOutBorder.CornerRadius = new CornerRadius(15, 15, 15, 15);
                historyOutBorder.BorderThickness = new Thickness(1);
                historyOutBorder.Width = w;
                historyOutBorder.Height = h;

                Border historyBorder = new Border();
                historyBorder.CornerRadius = new CornerRadius(15, 15, 15, 15);
                historyBorder.BorderThickness = new Thickness(1);
                historyBorder.Child = panel;
                historyBorder.Background = new SolidColorBrush(Colors.Transparent);
                historyBorder.BorderBrush = ThemeHelper.SelectionColor;
                ItemClass itemClass = new ItemClass();
                itemClass.ItemBorder = historyOutBorder;
                itemClass.BorderOriginal = historyBorder;
                itemClass.ItemBorder.Child = historyBorder;

                itemClass.ItemBorder.MouseEnter += (sender, e) =>
                {
                    BorderBackgroundChange(itemClass, new SolidColorBrush(Colors.Transparent), ThemeHelper.SelectedColor, 1.0);
                };
                itemClass.ItemBorder.MouseLeave += (sender, e) =>
                {
                    BorderBackgroundChange(itemClass, ThemeHelper.SelectionColor, new SolidColorBrush(Colors.Transparent), 1.0);
                };

                FavoritesItemClass.Add(itemClass);

                FavoritesItem.Content = itemClass.ItemBorder;
                // Double-clicking a favourite shows its full text in a message box, by way of the
                // same method as the history view label.
                FavoritesItem.MouseDoubleClick += (sender, e) => { SeeBtn_MouseUp(xFavorite); };
                FavoritesItem.Style = (Style)Application.Current.Resources["ListBoxItemStyle1"];
                listBox.Items.Add(FavoritesItem);

                favoriteList.Add(xFavorite);

            }
        }
        /// <summary>
        /// Reads the first line of the favourites file, decrypts it and replaces XMLFavorite's
        /// contents; CheckFavoriteFile needs to run first so the file exists.
        /// </summary>
        public void ReadFavoriteConfig()
        {
            StreamReader aFile = new StreamReader(FavoriteFile);
            string encryptstr = aFile.ReadLine();
            aFile.Close();
            XMLFavorite.LoadXml(MySecurity.SDecryptString(encryptstr));
        }
        /// <summary>
        /// Same highlight handover as ClipboardListBox_SelectionChanged, using indexFavorites and
        /// FavoritesItemClass.
        /// </summary>
        private void FavoritesListBox_SelectionChanged(ListBox listBox)
        {
            if (listBox.SelectedItem != null)
            {
                if (indexFavorites > -1)
                {

                    FavoritesItemClass[indexFavorites].IsSelected = false;
                    BorderBackgroundChange(FavoritesItemClass[indexFavorites], ThemeHelper.SelectionColor, new SolidColorBrush(Colors.Transparent), 1.0);
                }

                indexFavorites = listBox.SelectedIndex;

                BorderBackgroundChange(FavoritesItemClass[indexFavorites], new SolidColorBrush(Colors.Transparent), ThemeHelper.SelectedColor, 3.0);
                FavoritesItemClass[indexFavorites].IsSelected = true;
            }
        }
        /// <summary>
        /// Removes favourite number index from the loaded XMLFavorite, saves the file, and drops
        /// the matching ItemClass and text. XMLFavorite has to be loaded already, through
        /// ReadFavorite, for the index to match.
        /// </summary>
        public void RemoveFavorite(int index)
        {
            indexFavorites = -1;
            CheckFavoriteFile();
            XmlNodeList allChildren = XMLFavorite.SelectSingleNode("root//favorite").ChildNodes;
            XMLFavorite.SelectSingleNode("root//favorite").RemoveChild(allChildren.Item(index));
            SaveXMLFavorite();
            FavoritesItemClass.RemoveAt(index);
            favoriteList.RemoveAt(index);

        }
        /// <summary>
        /// Empties the favorite node, saves, and clears the in-memory favourite lists.
        /// </summary>
        public void RemoveAllFavorite()
        {
            indexFavorites = -1;
            CheckFavoriteFile();
            XMLFavorite.SelectSingleNode("root//favorite").RemoveAll();
            SaveXMLFavorite();
            FavoritesItemClass.Clear();
            favoriteList.Clear();
        }
    }

    /// <summary>
    /// Per-row state for the highlight logic: ItemBorder is the outer sized border, BorderOriginal
    /// the inner border holding the content, and IsSelected freezes both against hover changes.
    /// </summary>
    class ItemClass
    {
        public Border BorderOriginal { get; set; }
        public Border ItemBorder     { get; set; }
        public bool   IsSelected     { get; set; }
        public ItemClass()
        {

        }

    }
}
