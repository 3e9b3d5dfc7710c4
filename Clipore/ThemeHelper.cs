/*
 * Applies a colour theme to a WPF window by writing brushes into the window's resource dictionary
 * under six fixed keys, and copies some of them into static fields that every instance shares. Six
 * themes are hard-coded. The "自定义" choice instead reads colours and optional background pictures
 * from a CustomTheme.xml found in a subfolder of ThemeFolderPath, picked by the CustomTheme
 * setting. Every constructor calls LoadCustomTheme, which rescans that folder into two parallel
 * lists that ChangeTheme and the combo-box helpers index. CreateCustomTheme writes such an XML
 * file and copies its pictures beside it, and Save and ThemeSettingLoaded connect settings-window
 * controls to ChangeTheme and to the saved application settings.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using System.Xml;
using System.IO;
using System.Windows.Controls;

namespace Clipore
{
    partial class ThemeHelper
    {

        /// <summary>
        /// Environment.CurrentDirectory is the process working directory, which need not be the
        /// executable's folder, so the theme folder moves if the app is started from elsewhere.
        /// </summary>
        public static string ThemeFolderPath = Path.Combine(Environment.CurrentDirectory, @"CustomTheme");//主题存储文件夹路径
        private Window window;
        /// <summary>
        /// The image and border controls are set only by the eight-argument constructor and stay
        /// null otherwise; code that uses them checks the image for null and then uses the matching
        /// border too, so each image must be passed together with its border.
        /// </summary>
        private Image BackgroundImageTop;
        private Image BackgroundImageInside;
        private Border ImageBorder1;
        private Border ImageBorder2;
        private Image BackgroundImageMinMode;
        private Border ImageBorderMinMode;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        /// <summary>
        /// Parallel lists: ThemeNameList[i] is the folder name of ThemePathList[i]. Both are
        /// rebuilt by LoadCustomTheme, and GetCustomThemeData uses the index found in the name list
        /// to read the path list.
        /// </summary>
        List<string> ThemePathList = new List<string>();
        List<string> ThemeNameList = new List<string>();

        WpfMessageHelper WpfMessage = new WpfMessageHelper();
        BrushConverter brushConverter = new BrushConverter();
        /// <summary>
        /// Display order for the theme combo box; each string must match a case label in
        /// ChangeTheme exactly, or selecting it changes nothing and the method reports "蓝海".
        /// </summary>
        public string[] ThemeSelectList = new string[]{
            "蓝海", "灰暗", "黄蜂", "白布", "草原", "玫瑰", "自定义"
        };
        /// <summary>
        /// Static, so one ThemeHelper overwrites what another set; each ChangeTheme call with
        /// ChangeNow true replaces them. HistoryColor is a Color rather than a Brush because the
        /// custom branch parses it with ColorConverter.
        /// </summary>
        public static Brush SelectionColor;
        public static Color HistoryColor;
        public static Brush SelectedColor;
        /// <summary>
        /// Builds a helper without image controls, so the picture steps in ChangeTheme,
        /// ChangeMinModeTheme and ClearImageBackground are all skipped.
        /// </summary>
        public ThemeHelper(Window AppWindow , System.Windows.Forms.NotifyIcon _notifyIcon)
        {
            window = AppWindow;
            notifyIcon = _notifyIcon;
            LoadCustomTheme();
        }

        /// <summary>
        /// The only constructor that supplies the picture controls; Save and ThemeSettingLoaded
        /// pass this instance's controls on through it.
        /// </summary>
        public ThemeHelper(Window AppWindow,System.Windows.Forms.NotifyIcon _notifyIcon,Image image1,Image image2,Border border1,Border border2,Image imageMinMode, Border borderMinMode)
        {
            window = AppWindow;
            notifyIcon = _notifyIcon;
            BackgroundImageTop = image1;
            BackgroundImageInside = image2;
            ImageBorder1 = border1;
            ImageBorder2 = border2;
            BackgroundImageMinMode = imageMinMode;
            ImageBorderMinMode = borderMinMode;
            LoadCustomTheme();
        }

        /// <summary>
        /// notifyIcon stays null here, so a helper made this way hands null on to any helper that
        /// Save or ThemeSettingLoaded builds from it.
        /// </summary>
        public ThemeHelper(Window AppWindow)
        {
            window = AppWindow;
            LoadCustomTheme();
        }

        /// <summary>
        /// Returns the theme name that actually took effect, which callers store in settings. With
        /// ChangeNow false it only normalises the name and writes no colours, but the pictures are
        /// still cleared. For example, ChangeTheme("x", false) returns "蓝海", and ChangeTheme("自定义",
        /// true) also returns "蓝海" when the custom theme cannot be read.
        /// </summary>
        public String ChangeTheme(string CheckText, bool ChangeNow)//样式
        {
            // Fallback for text that matches no case: the switch does nothing and this value is
            // returned.
            string result = "蓝海";
            // Clearing first means a built-in theme never keeps a previous custom theme's
            // pictures. It also nulls the CustomThemeData picture paths, which GetCustomThemeData
            // fills again for a custom theme.
            ClearImageBackground();
            switch (CheckText)
            {
                case "蓝海":
                    result = "蓝海";
                    if (ChangeNow)
                    {
                        // Every case writes the same six keys. ThemeBackground gets the same brush
                        // object as SelectionColor, and ThemeFont the same object as
                        // SelectedColor.
                        window.Resources["ThemeBrush"] = new SolidColorBrush(Colors.Blue);
                        // BrushConverter reads "#AARRGGBB" hex, so the leading pair is alpha: B2
                        // is 178 out of 255, which leaves the colour partly see-through.
                        SelectionColor = (Brush)brushConverter.ConvertFromString("#B20097FF");
                        window.Resources["SelectionColor"] = SelectionColor;
                        window.Resources["ThemeBackground"] = SelectionColor;
                        SelectedColor = (Brush)brushConverter.ConvertFromString("#FFE0DADA");
                        window.Resources["SelectedColor"] = SelectedColor;
                        window.Resources["ThemeFont"] = SelectedColor;
                        HistoryColor = Colors.LightGray;
                        window.Resources["ThemeFontHistory"] = new SolidColorBrush(HistoryColor);

                    }
                    break;
                case "灰暗":
                    result = "灰暗";
                    if (ChangeNow)
                    {
                        window.Resources["ThemeBrush"] = new SolidColorBrush(Colors.Black);
                        SelectionColor = (Brush)brushConverter.ConvertFromString("#994D4F4F");
                        window.Resources["SelectionColor"] = SelectionColor;
                        window.Resources["ThemeBackground"] = SelectionColor;
                        SelectedColor = (Brush)brushConverter.ConvertFromString("#FFEAEAEA");
                        window.Resources["SelectedColor"] = SelectedColor;
                        window.Resources["ThemeFont"] = SelectedColor;
                        HistoryColor = Colors.White;
                        window.Resources["ThemeFontHistory"] = new SolidColorBrush(HistoryColor);
                    }
                    break;
                    case "黄蜂":
                    result = "黄蜂";
                    if (ChangeNow)
                    {
                        window.Resources["ThemeBrush"] = new SolidColorBrush(Colors.Gray);
                        SelectionColor = (Brush)brushConverter.ConvertFromString("#FFFFED35");
                        window.Resources["SelectionColor"] = SelectionColor;
                        window.Resources["ThemeBackground"] = SelectionColor;
                        SelectedColor = (Brush)brushConverter.ConvertFromString("#FF000000");
                        window.Resources["SelectedColor"] = SelectedColor;
                        window.Resources["ThemeFont"] = SelectedColor;
                        HistoryColor = Colors.Black;
                        window.Resources["ThemeFontHistory"] = new SolidColorBrush(HistoryColor);
                    }
                    break;
                case "白布":
                    result = "白布";
                    if (ChangeNow)
                    {
                        window.Resources["ThemeBrush"] = new SolidColorBrush(Colors.Gray);
                        SelectionColor = (Brush)brushConverter.ConvertFromString("#B2FFFFFF");
                        window.Resources["SelectionColor"] = SelectionColor;
                        window.Resources["ThemeBackground"] = SelectionColor;
                        SelectedColor = new SolidColorBrush(Colors.Black);
                        window.Resources["SelectedColor"] = SelectedColor;
                        window.Resources["ThemeFont"] = SelectedColor;
                        HistoryColor = Colors.Black;
                        window.Resources["ThemeFontHistory"] = new SolidColorBrush(HistoryColor);
                    }
                    break;
                case "草原":
                    result = "草原";
                    if (ChangeNow)
                    {
                        window.Resources["ThemeBrush"] = (Brush)brushConverter.ConvertFromString("#FF1D6C21");
                        SelectionColor = (Brush)brushConverter.ConvertFromString("#B200F300");
                        window.Resources["SelectionColor"] = SelectionColor;
                        window.Resources["ThemeBackground"] = SelectionColor;
                        SelectedColor = new SolidColorBrush(Colors.Black);
                        window.Resources["SelectedColor"] = SelectedColor;
                        window.Resources["ThemeFont"] = SelectedColor;
                        HistoryColor = Colors.Black;
                        window.Resources["ThemeFontHistory"] = new SolidColorBrush(HistoryColor);

                    }
                    break;
                    case "玫瑰":
                    result = "玫瑰";
                    if (ChangeNow)
                    {
                        window.Resources["ThemeBrush"] = new SolidColorBrush(Colors.Black);
                        SelectionColor = (Brush)brushConverter.ConvertFromString("#B2F90D02");
                        window.Resources["SelectionColor"] = SelectionColor;
                        window.Resources["ThemeBackground"] = SelectionColor;
                        SelectedColor = new SolidColorBrush(Colors.LightGray);
                        window.Resources["SelectedColor"] = SelectedColor;
                        window.Resources["ThemeFont"] = SelectedColor;
                        HistoryColor = Colors.LightGray;
                        window.Resources["ThemeFontHistory"] = new SolidColorBrush(HistoryColor);
                    }
                    break;
                case "自定义":
                    result = "自定义";
                    if (ChangeNow)
                    {
                        // works turns false on any value that does not start with '#' or on any
                        // exception; found records whether the saved custom theme name is in the
                        // scanned list.
                        bool works = true;
                        bool found = false;
                        for (int i = 0; i < ThemeNameList.Count; i++)
                        {
                            // The saved name is compared with the folder names gathered by
                            // LoadCustomTheme, so a renamed or deleted folder leaves found false.
                            if (ThemeNameList[i] == Properties.Settings.Default.CustomTheme)
                            {
                                found = true;
                                try
                                {
                                    // Fills CustomThemeData from the folder's XML. It throws if
                                    // the file is missing, and a missing element raises a null
                                    // reference; both land in the catch below and turn into the
                                    // fallback.
                                    GetCustomThemeData(i);
                                // First() throws on an empty string, so an empty data attribute
                                // also ends in the catch rather than passing this check.
                                if(CustomThemeData.ThemeBrush.First() == '#')
                                        window.Resources["ThemeBrush"] = (Brush)brushConverter.ConvertFromString(CustomThemeData.ThemeBrush);
                                    else
                                        works = false;
                                if (CustomThemeData.ThemeBackground.First() == '#')
                                    window.Resources["ThemeBackground"] = (Brush)brushConverter.ConvertFromString(CustomThemeData.ThemeBackground);
                                else
                                        works = false;

                                // File.Exists returns false for a null path, so a picture that
                                // GetCustomThemeData left unset is skipped without error.
                                if (BackgroundImageTop != null && File.Exists(CustomThemeData.BackgroundImageTop))
                                    {
                                        string n = Path.GetExtension(CustomThemeData.BackgroundImageTop);
                                       // The extension check ignores case but accepts only ".png"
                                       // and ".jpg"; a ".jpeg" file is ignored.
                                       if (n.ToLower() == ".png" || n.ToLower() == ".jpg")
                                        {
                                            // The whole file is read into a byte array and decoded
                                            // from a MemoryStream, so the picture file is closed
                                            // when the using block ends and is not held open by
                                            // the displayed image.
                                            using (BinaryReader bw = new BinaryReader(File.Open(CustomThemeData.BackgroundImageTop, FileMode.Open)))
                                            {
                                                FileInfo fileinfo = new FileInfo(CustomThemeData.BackgroundImageTop);
                                                byte[] bytes = bw.ReadBytes((int)fileinfo.Length);
                                                bw.Close();

                                                //将读取的数据压入内存流
                                                BitmapImage bitmapImg = new BitmapImage();
                                                bitmapImg.BeginInit();
                                                bitmapImg.StreamSource = new MemoryStream(bytes);
                                                bitmapImg.EndInit();
                                                bitmapImg.CacheOption = BitmapCacheOption.OnLoad;
                                                BackgroundImageTop.Source = bitmapImg;
                                            // Only when this flag is true does the border behind
                                            // the picture take the custom background colour; when
                                            // it is false, the min-mode call below handles the
                                            // pictures instead.
                                            if (dataManager.NormalAndMin)
                                            {
                                                ImageBorder1.Background = (Brush)brushConverter.ConvertFromString(CustomThemeData.ThemeBackground);
                                            }
                                        }
                                        }
                                    }

                                    // Same steps as the top picture, for the inner image and its
                                    // border.
                                    if (BackgroundImageInside != null && File.Exists(CustomThemeData.BackgroundImageInside))
                                    {
                                        string n2 = Path.GetExtension(CustomThemeData.BackgroundImageInside);
                                        if (n2.ToLower() == ".png" || n2.ToLower() == ".jpg")
                                        {
                                            using (BinaryReader bw = new BinaryReader(File.Open(CustomThemeData.BackgroundImageInside, FileMode.Open)))
                                            {
                                                FileInfo fileinfo = new FileInfo(CustomThemeData.BackgroundImageInside);
                                                byte[] bytes = bw.ReadBytes((int)fileinfo.Length);
                                                bw.Close();

                                                //将读取的数据压入内存流
                                                BitmapImage bitmapImg = new BitmapImage();
                                                bitmapImg.BeginInit();
                                                bitmapImg.StreamSource = new MemoryStream(bytes);
                                                bitmapImg.EndInit();
                                                bitmapImg.CacheOption = BitmapCacheOption.OnLoad;
                                                BackgroundImageInside.Source = bitmapImg;
                                                if (dataManager.NormalAndMin)
                                                {
                                                    ImageBorder2.Background = (Brush)brushConverter.ConvertFromString(CustomThemeData.ThemeBackground);
                                                }
                                            }
                                        }
                                    }
                                    // ChangeMinModeTheme calls ClearImageBackground once it has a
                                    // picture to show, which removes the top and inner pictures
                                    // set just above, so in that mode only the min-mode picture
                                    // stays. It checks the saved Theme setting, not CheckText.
                                    if (!dataManager.NormalAndMin)
                                    {
                                        ChangeMinModeTheme();
                                    }

                                    if (CustomThemeData.ThemeFont.First() == '#')
                                        window.Resources["ThemeFont"] = (Brush)brushConverter.ConvertFromString(CustomThemeData.ThemeFont);
                                    else
                                        works = false;
                                if (CustomThemeData.ThemeFontHistory.First() == '#')
                                {
                                    // Unlike the other keys, this value is parsed as a Color so
                                    // that it can also be kept in the static HistoryColor.
                                    HistoryColor = (Color)ColorConverter.ConvertFromString(CustomThemeData.ThemeFontHistory);
                                    window.Resources["ThemeFontHistory"] = new SolidColorBrush(HistoryColor);

                                }
                                else
                                        works = false;
                                    if (CustomThemeData.SelectionColor.First() == '#')
                                    {
                                        SelectionColor = (Brush)brushConverter.ConvertFromString(CustomThemeData.SelectionColor);
                                        window.Resources["SelectionColor"] = SelectionColor;

                                    }
                                    else
                                        works = false;
                                    if (CustomThemeData.SelectedColor.First() == '#')
                                    {
                                        SelectedColor = (Brush)brushConverter.ConvertFromString(CustomThemeData.SelectedColor);
                                        window.Resources["SelectedColor"] = SelectedColor;

                                    }
                                    else
                                        works = false;
                                }
                                catch (Exception)
                                {
                                    works = false;
                                }
                                
                            }
                        }
                        // A saved name that matches no scanned folder is treated as a read
                        // failure.
                        if (!found)
                            works = false;
                        // The fallback rewrites all six keys with the "蓝海" values, so any custom
                        // colours applied before the failure are replaced, and the returned "蓝海"
                        // is what Save then stores as the theme.
                        if(!works)
                        {
                            WpfMessage.ShowMessage("无法读取自定义主题的配置文件,软件将主题更改为默认", "读取自定义主题失败",false);
                            ClearImageBackground();
                            window.Resources["ThemeBrush"] = new SolidColorBrush(Colors.Blue);
                            SelectionColor = (Brush)brushConverter.ConvertFromString("#B20097FF");
                            window.Resources["SelectionColor"] = SelectionColor;
                            window.Resources["ThemeBackground"] = SelectionColor;
                            SelectedColor = (Brush)brushConverter.ConvertFromString("#FFE0DADA");
                            window.Resources["SelectedColor"] = SelectedColor;
                            window.Resources["ThemeFont"] = SelectedColor;
                            HistoryColor = Colors.LightGray;
                            window.Resources["ThemeFontHistory"] = new SolidColorBrush(HistoryColor);
                            return "蓝海";
                        }
                    }
                    break;
            }
            // Reached by every built-in case and by a custom theme that loaded without a failure.
            return result;
        }//改变主题

        /// <summary>
        /// Acts only when the saved theme is "自定义", a min-mode image control exists, and
        /// CustomThemeData already holds an existing .png or .jpg path, which GetCustomThemeData
        /// must have set beforehand.
        /// </summary>
        public void ChangeMinModeTheme()
        {
            if (Properties.Settings.Default.Theme == "自定义")
                if (BackgroundImageMinMode != null && File.Exists(CustomThemeData.BackgroundImageMinMode))
                {
                    string n = Path.GetExtension(CustomThemeData.BackgroundImageMinMode);
                    if (n.ToLower() == ".png" || n.ToLower() == ".jpg")
                    {
                        using (BinaryReader bw = new BinaryReader(File.Open(CustomThemeData.BackgroundImageMinMode, FileMode.Open)))
                        {
                            FileInfo fileinfo = new FileInfo(CustomThemeData.BackgroundImageMinMode);
                            byte[] bytes = bw.ReadBytes((int)fileinfo.Length);
                            bw.Close();

                            //将读取的数据压入内存流
                            BitmapImage bitmapImg = new BitmapImage();
                            bitmapImg.BeginInit();
                            bitmapImg.StreamSource = new MemoryStream(bytes);
                            bitmapImg.EndInit();
                            bitmapImg.CacheOption = BitmapCacheOption.OnLoad;
                            // ClearImageBackground runs only after the bytes are read, because it
                            // nulls CustomThemeData.BackgroundImageMinMode; it also clears the
                            // other two pictures and leaves all three CustomThemeData picture
                            // paths null afterwards.
                            ClearImageBackground();
                            // The margin is set to zero so the min-mode picture fills its
                            // container.
                            BackgroundImageMinMode.Margin = new Thickness(0);
                            BackgroundImageMinMode.Source = bitmapImg;
                            ImageBorderMinMode.Background = (Brush)brushConverter.ConvertFromString(CustomThemeData.ThemeBackground);
                        }
                    }
                }
        }

        /// <summary>
        /// For each image control that exists, this clears its picture, makes its border
        /// transparent and forgets the matching CustomThemeData path. Controls that are null are
        /// skipped, which is how helpers built without pictures use it.
        /// </summary>
        public void ClearImageBackground()
        {
            if (BackgroundImageTop != null)
            {
                BackgroundImageTop.Source = null;
                ImageBorder1.Background = new SolidColorBrush(Colors.Transparent);
                CustomThemeData.BackgroundImageTop = null;
            }
            if (BackgroundImageInside != null)
            {
                BackgroundImageInside.Source = null;
                ImageBorder2.Background = new SolidColorBrush(Colors.Transparent);
                CustomThemeData.BackgroundImageInside = null;

            }
            if (BackgroundImageMinMode != null)
            {
                BackgroundImageMinMode.Source = null;
                ImageBorderMinMode.Background = new SolidColorBrush(Colors.Transparent);
                CustomThemeData.BackgroundImageMinMode = null;

            }
        }

        /// <summary>
        /// Builds root/themeData with nine child elements, each keeping its value in a "data"
        /// attribute. Colour strings are stored as given, and pictures are stored by file name
        /// only, so loading resolves them against the theme's own folder. The literal "Null" marks
        /// a missing picture. A null savePath saves the in-app theme; any other path exports a copy
        /// there.
        /// </summary>
        public void CreateCustomTheme(string ThemeBrushData, string ThemeBackgroundData, string ThemeFontData, string ThemeFontHistoryData,
            string BackgroundImageTopData, string BackgroundImageInsideData,string BackgroundImageMinModeData,string SelectionColorData,string SelectedColorData, string savePath = null)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode myRoot = doc.AppendChild(doc.CreateElement("root"));

            XmlElement themeData = doc.CreateElement("themeData");

            myRoot.AppendChild(themeData);

            XmlElement ThemeBrush = doc.CreateElement("ThemeBrush");
            ThemeBrush.SetAttribute("data", ThemeBrushData);

            XmlElement ThemeBackground = doc.CreateElement("ThemeBackground");
            ThemeBackground.SetAttribute("data", ThemeBackgroundData);

            XmlElement ThemeFont = doc.CreateElement("ThemeFont");
            ThemeFont.SetAttribute("data", ThemeFontData);

            XmlElement ThemeFontHistory = doc.CreateElement("ThemeFontHistory");
            ThemeFontHistory.SetAttribute("data", ThemeFontHistoryData);

            XmlElement BackgroundImageTop = doc.CreateElement("BackgroundImageTop");
            // Path.GetFileName("Null") returns "Null", so the no-picture marker reaches the XML
            // unchanged and GetCustomThemeData recognises it.
            BackgroundImageTop.SetAttribute("data", Path.GetFileName(BackgroundImageTopData));

            XmlElement BackgroundImageInside = doc.CreateElement("BackgroundImageInside");
            BackgroundImageInside.SetAttribute("data", Path.GetFileName(BackgroundImageInsideData));

            XmlElement BackgroundImageMinMode = doc.CreateElement("BackgroundImageMinMode");
            BackgroundImageMinMode.SetAttribute("data", Path.GetFileName(BackgroundImageMinModeData));


            XmlElement SelectionColor = doc.CreateElement("SelectionColor");
            SelectionColor.SetAttribute("data", SelectionColorData);

            XmlElement SelectedColor = doc.CreateElement("SelectedColor");
            SelectedColor.SetAttribute("data", SelectedColorData);

            themeData.AppendChild(ThemeBrush);
            themeData.AppendChild(ThemeBackground);
            themeData.AppendChild(ThemeFont);
            themeData.AppendChild(ThemeFontHistory);
            themeData.AppendChild(BackgroundImageTop);
            themeData.AppendChild(BackgroundImageInside);
            themeData.AppendChild(BackgroundImageMinMode);
            themeData.AppendChild(SelectionColor);
            themeData.AppendChild(SelectedColor);

            //拷贝
            string NewDirectory;
            // The in-app theme always lives in one fixed subfolder of ThemeFolderPath, so saving
            // it again replaces the previous custom theme there.
            if (savePath == null)
            {
                NewDirectory = Path.Combine(ThemeFolderPath, @"Clipore自定义主题");
            }
            else
            {
                // Export folders get a random suffix from Path.GetRandomFileName, so each export
                // normally gets a new folder.
                NewDirectory = Path.Combine(savePath, @"Clipore自定义主题" + Path.GetRandomFileName());
            }
            if (Directory.Exists(NewDirectory))
            {
                // The fixed in-app folder is reused without asking; any other existing folder
                // needs the user's consent to be deleted and recreated, and declining returns
                // before anything is written.
                if (NewDirectory != Path.Combine(ThemeFolderPath, @"Clipore自定义主题"))
                {
                    if (WpfMessage.ShowMessage("已存在自定义主题文件夹名称“Clipore自定义主题”，是否替换？", "已存在文件夹名称", true))
                    {
                        Directory.Delete(NewDirectory, true);
                        Directory.CreateDirectory(NewDirectory);
                    }
                    else
                        return;
                }
            }
            else
            {
                Directory.CreateDirectory(NewDirectory);
            }
            List<string> thingsNeedTransfer = new List<string>();
            // Each picture other than "Null" must exist before anything is written; the first
            // missing one shows a message and returns without writing the XML or copying any file.
            if (BackgroundImageTopData != "Null")
            {
                if (File.Exists(BackgroundImageTopData) == false)
                {
                    this.WpfMessage.ShowMessage("不存在外边图片，无法保存！", "文件缺失", false);
                    return;
                }
                else
                {
                    thingsNeedTransfer.Add(BackgroundImageTopData);
                }
            }
            if (BackgroundImageInsideData != "Null")
            {
                if (File.Exists(BackgroundImageInsideData) == false)
                {
                    this.WpfMessage.ShowMessage("不存在外边图片，无法保存！", "文件缺失", false);
                    return;
                }
                else
                {
                    thingsNeedTransfer.Add(BackgroundImageInsideData);
                }
            }
            if (BackgroundImageMinModeData != "Null")
            {
                if (File.Exists(BackgroundImageMinModeData) == false)
                {
                    this.WpfMessage.ShowMessage("不存在外边图片，无法保存！", "文件缺失", false);
                    return;
                }
                else
                {
                    thingsNeedTransfer.Add(BackgroundImageMinModeData);
                }
            }
            //图片都存在后再清理旧主题文件，保留本次要用到的图片
            if (savePath == null)
            {
                // Only files whose full path equals one of the source pictures are kept, ignoring
                // case. For example, a picture chosen from inside the theme folder survives, while
                // pictures from an earlier save are deleted.
                string[] files = Directory.GetFiles(NewDirectory);
                foreach (string s in files)
                {
                    if (!thingsNeedTransfer.Contains(s, StringComparer.OrdinalIgnoreCase))
                        File.Delete(s);
                }
            }
            string NewFile = Path.Combine(NewDirectory, @"CustomTheme.xml");
            // Creates or empties CustomTheme.xml right away; doc.Save below overwrites it with the
            // content.
            FileStream fs = new FileStream(NewFile, FileMode.Create, FileAccess.ReadWrite);
            fs.Close();
            // Each picture is copied into the folder under its own file name, matching the names
            // stored in the XML. A source that already is the target is not copied onto itself,
            // and two sources with the same file name leave only the last copy.
            foreach (string i in thingsNeedTransfer)
            {
                string target = Path.Combine(NewDirectory, Path.GetFileName(i));
                if (!string.Equals(i, target, StringComparison.OrdinalIgnoreCase))
                    File.Copy(i, target, true);
            }
            doc.Save(NewFile);
            WpfMessage.ShowMessage("已保存自定义主题。", "保存结果",false);
        }

        /// <summary>
        /// Same read-into-memory approach as ChangeTheme: the file is closed before the image is
        /// returned. File.Open throws if the path does not exist.
        /// </summary>
        public static BitmapImage ReadImage(string filePath)
        {
            using (BinaryReader bw = new BinaryReader(File.Open(filePath, FileMode.Open)))
            {
                FileInfo fileinfo = new FileInfo(filePath);
                byte[] bytes = bw.ReadBytes((int)fileinfo.Length);
                bw.Close();

                //将读取的数据压入内存流
                BitmapImage bitmapImg = new BitmapImage();
                bitmapImg.BeginInit();
                bitmapImg.StreamSource = new MemoryStream(bytes);
                bitmapImg.EndInit();
                bitmapImg.CacheOption = BitmapCacheOption.OnLoad;
                return bitmapImg;
            }
        }

        /// <summary>
        /// Reads the theme at index i of ThemePathList into CustomThemeData, throwing if the folder
        /// has no CustomTheme.xml. Colour strings are copied as they are; a picture path is joined
        /// to the theme folder and kept only when that file exists, otherwise the earlier value
        /// stays.
        /// </summary>
        private void GetCustomThemeData(int i)
        {

            XmlDocument doc = new XmlDocument();
            // With no XmlResolver, loading does not fetch external DTDs or entities named in the
            // file.
            doc.XmlResolver = null;
            if (File.Exists(Path.Combine(ThemePathList[i], @"CustomTheme.xml")))
            {
                doc.Load(Path.Combine(ThemePathList[i], @"CustomTheme.xml"));
            }
            else
            {
                throw new Exception("未找到CustomTheme.xml文件。");
            }

                // "//" in these XPath expressions matches descendants at any depth, so the element
                // is found even if nested deeper; a missing element makes SelectSingleNode return
                // null and the chained call throw.
                CustomThemeData.ThemeBrush = doc.SelectSingleNode("root//themeData//ThemeBrush").Attributes.GetNamedItem("data").InnerText;
            CustomThemeData.ThemeBackground = doc.SelectSingleNode("root//themeData//ThemeBackground").Attributes.GetNamedItem("data").InnerText;
            CustomThemeData.ThemeFont = doc.SelectSingleNode("root//themeData//ThemeFont").Attributes.GetNamedItem("data").InnerText;
            CustomThemeData.ThemeFontHistory = doc.SelectSingleNode("root//themeData//ThemeFontHistory").Attributes.GetNamedItem("data").InnerText;
            CustomThemeData.SelectionColor = doc.SelectSingleNode("root//themeData//SelectionColor").Attributes.GetNamedItem("data").InnerText;
            CustomThemeData.SelectedColor = doc.SelectSingleNode("root//themeData//SelectedColor").Attributes.GetNamedItem("data").InnerText;
            // "Null" is the marker CreateCustomTheme writes when there is no picture, so no path
            // is built for it.
            if (doc.SelectSingleNode("root//themeData//BackgroundImageTop").Attributes.GetNamedItem("data").InnerText != "Null")
            {
                string path = Path.Combine(ThemePathList[i], doc.SelectSingleNode("root//themeData//BackgroundImageTop").Attributes.GetNamedItem("data").InnerText);
                if (File.Exists(path))
                    CustomThemeData.BackgroundImageTop = path;
            }
            if (doc.SelectSingleNode("root//themeData//BackgroundImageInside").Attributes.GetNamedItem("data").InnerText != "Null")
            {
                string path2 = Path.Combine(ThemePathList[i], doc.SelectSingleNode("root//themeData//BackgroundImageInside").Attributes.GetNamedItem("data").InnerText);
                if (File.Exists(path2))
                    CustomThemeData.BackgroundImageInside = path2;
            }
            if (doc.SelectSingleNode("root//themeData//BackgroundImageMinMode").Attributes.GetNamedItem("data").InnerText != "Null")
            {
                string path3 = Path.Combine(ThemePathList[i], doc.SelectSingleNode("root//themeData//BackgroundImageMinMode").Attributes.GetNamedItem("data").InnerText);
                if (File.Exists(path3))
                    CustomThemeData.BackgroundImageMinMode = path3;
            }
        }

        /// <summary>
        /// Clears both lists and rebuilds them from scratch. If the theme folder is missing it is
        /// created and the lists stay empty. Only subfolders that contain CustomTheme.xml count,
        /// and each is named by its folder name, which is what the CustomTheme setting holds. The
        /// order follows Directory.GetDirectories.
        /// </summary>
        public void LoadCustomTheme()
        {
            ThemePathList.Clear();
            ThemeNameList.Clear();
            if (!Directory.Exists(ThemeFolderPath))
            {
                Directory.CreateDirectory(ThemeFolderPath);
                return;
            }
            else
            {
                String[] ThemePath = Directory.GetDirectories(ThemeFolderPath);
                if (ThemePath.Length>0)
                {
                    foreach (String m in ThemePath)
                    {
                        if (File.Exists(Path.Combine(m, "CustomTheme.xml")))
                        {
                            ThemePathList.Add(m);
                        }
                    }
                }
                foreach (String n in ThemePathList)
                {
                    ThemeNameList.Add(new DirectoryInfo(n).Name);
                }
            }
        }

        /// <summary>
        /// Fills the combo box from the last scan and sets its Text to the saved custom theme name,
        /// which selects that entry when the name is in the list.
        /// </summary>
        public void LoadCustomThemeListbox(ComboBox CustomThemeList)
        {
            CustomThemeList.Items.Clear();
            foreach (String n in ThemeNameList)
            {
                CustomThemeList.Items.Add(n);
            }
            CustomThemeList.Text = Properties.Settings.Default.CustomTheme;
        }

        /// <summary>
        /// Requires a theme to be selected and, for "自定义", a custom entry too. It applies the theme
        /// to this helper's window, stores the name ChangeTheme returns and shows it back in the
        /// combo box, saves settings, then applies the same theme to the ThemeSetting window
        /// through a second helper that reuses this one's controls.
        /// </summary>
        public void Save(ref ComboBox ThemeList,ref ComboBox CustomThemeList,Window ThemeSetting, ref ListBox listBox)
        {
            if (ThemeList.SelectedItem != null)
            {
                if (ThemeList.Text == "自定义")
                {
                    if (CustomThemeList.SelectedItem == null)
                    {
                       this.WpfMessage.ShowMessage("请选择你的自定义主题再继续！", "无法保存",false);
                       return;
                    }
                    else
                        Properties.Settings.Default.CustomTheme = CustomThemeList.Text;
                }
                // If the custom theme fails, ChangeTheme returns "蓝海", so "蓝海" is what gets saved,
                // and the second ChangeTheme below applies "蓝海" without showing the failure
                // message again.
                Properties.Settings.Default.Theme = ChangeTheme(ThemeList.Text, true);
                ThemeList.Text = Properties.Settings.Default.Theme;
                Properties.Settings.Default.Save();
                // The new helper's constructor rescans the theme folder, so a theme saved since
                // this helper was built is also found.
                ThemeHelper change = new ThemeHelper(ThemeSetting, notifyIcon, BackgroundImageTop, BackgroundImageInside, ImageBorder1, ImageBorder2, BackgroundImageMinMode, ImageBorderMinMode);
                change.ChangeTheme(Properties.Settings.Default.Theme, true);
                WpfMessage.ShowMessage("主题已保存。", "保存成功",false);

            }
            else
            {
                this.WpfMessage.ShowMessage("主题不能为空！", "无法保存",false);
            }
           
        }

        /// <summary>
        /// Fills the combo box from ThemeSelectList, then calls ChangeTheme with false only to turn
        /// the saved theme into a known name; for example, an unknown saved value shows "蓝海". That
        /// call still clears this helper's pictures, and the theme is then applied to the settings
        /// window through a new helper.
        /// </summary>
        public void ThemeSettingLoaded(ref ComboBox ThemeList, Window ThemeSettingWindow)
        {
            ThemeList.Items.Clear();
            foreach (String i in ThemeSelectList)
            {
                ThemeList.Items.Add(i);
            }
            ThemeList.Text = ChangeTheme(Properties.Settings.Default.Theme, false);
            ThemeHelper change = new ThemeHelper(ThemeSettingWindow, notifyIcon, BackgroundImageTop, BackgroundImageInside, ImageBorder1, ImageBorder2, BackgroundImageMinMode, ImageBorderMinMode);
            change.ChangeTheme(Properties.Settings.Default.Theme, true);

        }
    }
}
