/*
 * Runs a WPF window for building custom colour themes. Six colour swatches and three
 * background-image pickers edit window resources whose keys start with "Sample", plus three static
 * path fields. A preview, made of a sample history list and a toggle between normal and mini
 * layouts, is redrawn from those same values. Saving reads the brushes back as strings and passes
 * them, with the three image paths, to ThemeHelper.CreateCustomTheme. Opening a theme does the
 * reverse, parsing CustomTheme.xml into the same resources and fields. The sample list keeps a
 * parallel List<ItemClass> that is indexed like the ListBox items.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Xml;

using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using Point = System.Windows.Point;
using Screen = System.Windows.Forms.Screen;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace Clipore
{
    /// <summary>
    /// CustomThemeTool.xaml 的交互逻辑
    /// </summary>
    public partial class CustomThemeTool : Window
    {
        /// <summary>
        /// Normal, hover and pressed images for the close buttons. Both SCloseBtn and CloseBtn use
        /// them, and every MouseUp handler restores the normal image rather than the hover one.
        /// </summary>
        BitmapImage CloseCH = new BitmapImage(new Uri("Resources/关闭.png", UriKind.Relative));
        BitmapImage CloseEnter = new BitmapImage(new Uri("Resources/关闭Enter.png", UriKind.Relative));
        BitmapImage ClosePres = new BitmapImage(new Uri("Resources/关闭Pres.png", UriKind.Relative));
        /// <summary>
        /// The same three states for the minimise button, swapped in by the MinBtn mouse handlers.
        /// </summary>
        BitmapImage MinCH = new BitmapImage(new Uri("Resources/最小化.png", UriKind.Relative));
        BitmapImage MinEnter = new BitmapImage(new Uri("Resources/最小化Enter.png", UriKind.Relative));
        BitmapImage MinPres = new BitmapImage(new Uri("Resources/最小化Pres.png", UriKind.Relative));
        /// <summary>
        /// Storyboards looked up from the window resources. MinSize and NormalSize are fetched in
        /// the constructor, while CloseAnimation is only fetched in Window_Loaded.
        /// </summary>
        Storyboard MinSize = null;
        Storyboard NormalSize = null;
        Storyboard CloseAnimation = null;

        /// <summary>
        /// Parses colour strings such as "#FF336699" into brushes, both after a ColorDialog pick
        /// and when a saved theme is loaded.
        /// </summary>
        BrushConverter brushConverter = new BrushConverter();

        WpfMessageHelper WpfMessage = new WpfMessageHelper();

        AppInfo appInfo = new AppInfo();

        /// <summary>
        /// One ItemClass per entry in historyListBox, added in the same call that adds the
        /// ListBoxItem. Because both are cleared together in LoadSelection, index i in this list
        /// always matches index i in the ListBox.
        /// </summary>
        List<ItemClass> ClipboardItemClass = new List<ItemClass>();
        /// <summary>
        /// Index of the currently highlighted sample entry, or -1 when none is selected.
        /// LoadSelection resets it to -1 whenever the list is rebuilt, so it never points past the
        /// new list.
        /// </summary>
        int indexClipboard = -1;

        /// <summary>
        /// True while the normal-size preview is shown, false while the mini preview is shown.
        /// MnBtn_Click flips it, together with the button caption, "M" in normal mode and "N" in
        /// mini mode.
        /// </summary>
        bool NormalAndMin = true;

        ThemeHelper themeHelper;
        /// <summary>
        /// A single dialog shared by all three image pickers. Its title and filter are set in
        /// Window_Loaded, so it keeps the last folder and file between picks.
        /// </summary>
        OpenFileDialog OpenFileDialog = new OpenFileDialog();

        /// <summary>
        /// Paths of the chosen background images, with the literal string "Null" meaning no image.
        /// They are static, so they outlive this window, which is why Window_Loaded resets them
        /// each time a tool window opens.
        /// </summary>
        static string BackgroundImageTopString = "Null";
        static string BackgroundImageInsideString = "Null";
        static string BackgroundImageMinModeString = "Null";

        public CustomThemeTool()
        {
            // The storyboards are read only after InitializeComponent has loaded the XAML
            // resources they live in.
            InitializeComponent();
            MinSize = (Storyboard)this.Resources["Small"];
            NormalSize = (Storyboard)this.Resources["Normal"];
            // The ListBox's own event arguments are dropped; the handler only needs the ListBox to
            // read SelectedItem and SelectedIndex.
            historyListBox.SelectionChanged += (sender, e) =>
            {
                 ClipboardListBox_SelectionChanged(historyListBox);
            };
            // ThemeHelper receives this window and a freshly created NotifyIcon. ChangeTheme is
            // then applied with the theme name stored in the user settings.
            themeHelper = new ThemeHelper(this,new System.Windows.Forms.NotifyIcon());
            themeHelper.ChangeTheme(Properties.Settings.Default.Theme, true);
        }

        /// <summary>
        /// Closes the window only when a storyboard wired to this handler completes.
        /// CloseBtn_MouseUp merely starts CloseAnimation and never calls Close itself.
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            this.Close();
        }
        
        //示例历史记录相关


        /// <summary>
        /// 生成示例历史记录并显示
        /// </summary>
        public void LoadSelection()
        {
            // Clears the ListBox, the parallel ItemClass list and the selection index together,
            // keeping the index-matching rule that selection handling depends on.
            historyListBox.Items.Clear();
            ClipboardItemClass.Clear();
            indexClipboard = -1;

            // The two sample entries are built as XmlElements so they have the same shape as real
            // history nodes: a "history" attribute holding the text and a "time" attribute. They
            // are then passed straight to AddHistoryListBoxItem.
            XmlDocument xmlDocument = new XmlDocument();        //创建XmlDocument对象
            XmlElement root = xmlDocument.CreateElement("historyRoot");
            xmlDocument.AppendChild(root);
            XmlElement xmlElement = xmlDocument.CreateElement("theHistory");
            root.AppendChild(xmlElement);

            XmlElement item1 = xmlDocument.CreateElement("history");
            item1.SetAttribute("history", "Clipore Make By Privirex.");
            // The time shown is today's date in the current culture's long date format.
            item1.SetAttribute("time", DateTime.Now.ToLongDateString());

            XmlElement item2 = xmlDocument.CreateElement("history");
            item2.SetAttribute("history", "软件由Jinker开发。");
            item2.SetAttribute("time", DateTime.Now.ToLongDateString());

            AddHistoryListBoxItem(historyListBox, item1);
            AddHistoryListBoxItem(historyListBox, item2);
        }

        /// <summary>
        /// Builds one sample entry. The outer ItemBorder (400 by 65, corner radius 15) wraps an
        /// inner BorderOriginal, which holds a row containing the time label and the hidden X and
        /// See labels, followed by the history text. The entry's colours are read from the Sample*
        /// resources at creation time, which is why the colour handlers call LoadSelection after a
        /// change.
        /// </summary>
        public void AddHistoryListBoxItem(System.Windows.Controls.ListBox listBox, System.Xml.XmlNode item)
        {
            ListBoxItem ListBoxItem = new ListBoxItem();
            //增加内容
            double ItemWidth = 400;
            int ItemHeight = 65;
            string file = item.Attributes.GetNamedItem("history").Value;
            // The history brush is captured once here, so later changes to SampleThemeFontHistory
            // do not reach entries that already exist.
            Brush historyBrush = (Brush)this.Resources["SampleThemeFontHistory"];
            var stackPanel = new StackPanel();
            StackPanel ControlStackPanel = new StackPanel { Height = 26 };
            ControlStackPanel.Orientation = Orientation.Horizontal;
            Label timeLabel = new Label { Content = item.Attributes.GetNamedItem("time"), Foreground = historyBrush , FontWeight = FontWeights.Bold};
            ControlStackPanel.Children.Add(timeLabel);
            Label RemoveHistoryBtn = new Label { Content = "X", Foreground = (Brush)this.Resources["SampleSelectionColor"] };
            Label SeeBtn = new Label { Content = "See", Foreground = (Brush)this.Resources["SampleSelectionColor"] };
            // The hover handlers look the brushes up from Resources each time they fire, so they
            // follow the current colours even on older entries.
            SeeBtn.MouseEnter += (sender, e) =>
            {
                ControlLabelBtn_MouseColor(SeeBtn, (Brush)this.Resources["SampleSelectedColor"]);
            };
            SeeBtn.MouseLeave += (sender, e) =>
            {
                ControlLabelBtn_MouseColor(SeeBtn, (Brush)this.Resources["SampleSelectionColor"]);
            };
            SeeBtn.ToolTip = "显示完整记录";
            RemoveHistoryBtn.MouseEnter += (sender, e) =>
            {
                ControlLabelBtn_MouseColor(RemoveHistoryBtn, (Brush)this.Resources["SampleSelectedColor"]);
            };
            RemoveHistoryBtn.MouseLeave += (sender, e) =>
            {
                ControlLabelBtn_MouseColor(RemoveHistoryBtn, (Brush)this.Resources["SampleSelectionColor"]);
            };
            RemoveHistoryBtn.ToolTip = "移除记录";
            // Both action labels start hidden and become visible only while the pointer is over
            // the ListBoxItem, through ListBoxItem_MouseEnterAndLeave.
            Label[] Btns = new Label[] { RemoveHistoryBtn, SeeBtn };
            foreach (Label Btn in Btns)
            {
                Btn.Visibility = Visibility.Hidden;
            }
            ControlStackPanel.Children.Add(RemoveHistoryBtn);
            ControlStackPanel.Children.Add(SeeBtn);
            stackPanel.Children.Add(ControlStackPanel);
            stackPanel.Children.Add(new Label { Content = file, Foreground = historyBrush });
            Border ItemBorder = new Border();
            ItemBorder.CornerRadius = new CornerRadius(15, 15, 15, 15);
            ItemBorder.BorderThickness = new Thickness(1);
            ItemBorder.Width = ItemWidth;
            ItemBorder.Height = ItemHeight;
            Border BorderOriginal = new Border();
            BorderOriginal.CornerRadius = new CornerRadius(15, 15, 15, 15);
            BorderOriginal.BorderThickness = new Thickness(1);
            BorderOriginal.Child = stackPanel;
            // At rest, the inner border carries the selection colour and the outer border stays at
            // its default brush, so only the inner outline shows.
            BorderOriginal.Background = new SolidColorBrush(Colors.Transparent);
            BorderOriginal.BorderBrush = (Brush)this.Resources["SampleSelectionColor"];
            var itemClass = new ItemClass();
            itemClass.ItemBorder = ItemBorder;
            itemClass.BorderOriginal = BorderOriginal;
            itemClass.ItemBorder.Child = BorderOriginal;
            // Hover swaps the two outlines: on enter, the inner border goes transparent and the
            // outer one takes SampleSelectedColor at thickness 1. Leave reverses this.
            // BorderBackgroundChange skips both while the entry is selected.
            itemClass.ItemBorder.MouseEnter += (sender, e) =>
            {
                this.BorderBackgroundChange(itemClass, new SolidColorBrush(Colors.Transparent), (Brush)this.Resources["SampleSelectedColor"], 1);
            };
            itemClass.ItemBorder.MouseLeave += (sender, e) =>
            {
                this.BorderBackgroundChange(itemClass, (Brush)this.Resources["SampleSelectionColor"], new SolidColorBrush(Colors.Transparent), 1);
            };
            // Added in step with listBox.Items.Add below, so the two lists stay index-aligned.
            this.ClipboardItemClass.Add(itemClass);

            //鼠标进出事件
            ListBoxItem.MouseEnter += (sender, e) =>
            {
                this.ListBoxItem_MouseEnterAndLeave(Btns, Visibility.Visible);
            };
            ListBoxItem.MouseLeave += (sender, e) =>
            {
                this.ListBoxItem_MouseEnterAndLeave(Btns, Visibility.Hidden);
            };
            //添加内容
            ListBoxItem.Content = itemClass.ItemBorder;
            // The item style comes from the application-wide resources, not this window's, so it
            // must exist in the app's resource dictionary.
            ListBoxItem.Style = (Style)Application.Current.Resources["ListBoxItemStyle1"];
            listBox.Items.Add(ListBoxItem);
        }

        /// <summary>
        /// Moves the highlight from the previous entry to the newly selected one. The order of
        /// steps matters because BorderBackgroundChange only acts on entries whose IsSelected is
        /// false.
        /// </summary>
        private void ClipboardListBox_SelectionChanged(System.Windows.Controls.ListBox listBox)
        {
            // A null SelectedItem, for example right after Items.Clear, leaves all state as it is.
            if (listBox.SelectedItem != null)
            {
                if (this.indexClipboard > -1)
                {
                    // The old entry is marked unselected first; otherwise the following
                    // BorderBackgroundChange call would be ignored and the old highlight would
                    // stay.
                    this.ClipboardItemClass[this.indexClipboard].IsSelected = false;
                    this.BorderBackgroundChange(this.ClipboardItemClass[this.indexClipboard], (Brush)this.Resources["SampleSelectionColor"], new SolidColorBrush(Colors.Transparent), 1);
                }
                this.indexClipboard = listBox.SelectedIndex;
                // Styled before IsSelected is set to true, so the call is not skipped. Example:
                // selecting entry 1 gives its outer border SampleSelectedColor at thickness 3.
                // Later hover events then leave it unchanged until another entry is selected.
                this.BorderBackgroundChange(this.ClipboardItemClass[this.indexClipboard], new SolidColorBrush(Colors.Transparent), (Brush)this.Resources["SampleSelectedColor"], 3);
                this.ClipboardItemClass[this.indexClipboard].IsSelected = true;
            }
        }

        /// <summary>
        /// Applies the inner brush, outer brush and outer thickness to one entry, but only when the
        /// entry is not selected. This is what keeps a selected entry's thick outline fixed while
        /// the mouse moves over it.
        /// </summary>
        private void BorderBackgroundChange(ItemClass itemClass, Brush OriginalBrush, Brush SelectedBrush, double BorderThickness)
        {
            if (!itemClass.IsSelected)
            {
                itemClass.BorderOriginal.BorderBrush = OriginalBrush;
                itemClass.ItemBorder.BorderBrush = SelectedBrush;
                itemClass.ItemBorder.BorderThickness = new Thickness(BorderThickness);
            }
        }

        /// <summary>
        /// Shows or hides the X and See labels of one entry together.
        /// </summary>
        private void ListBoxItem_MouseEnterAndLeave(Label[] Btns, Visibility visibility)
        {
            foreach (Label Btn in Btns)
            {
                Btn.Visibility = visibility;
            }
        }

        private void ControlLabelBtn_MouseColor(Label button, Brush color)
        {
            button.Foreground = color;
        }

        //自定义主题

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The filter accepts only .png and .jpg files, and the dialog is shared by all three
            // image pickers.
            OpenFileDialog.Title = "选择图片 ：";
            OpenFileDialog.Filter = "Image files (*.png;*.jpg)|*.png;*.jpg";

            Storyboard ShowWindow = (Storyboard)this.Resources["Show"];
            // CloseAnimation is assigned only here, so CloseBtn_MouseUp depends on the window
            // having loaded.
            CloseAnimation = (Storyboard)this.Resources["Close"];
            ShowWindow.Begin();

            // Resets the static paths so that a newly opened tool does not inherit images chosen
            // in an earlier instance.
            BackgroundImageTopString = "Null";
            BackgroundImageInsideString = "Null";
            BackgroundImageMinModeString = "Null";

            this.LoadSelection();
        }

        #region 关闭最小按钮
        /// <summary>
        /// The colour is set before DragMove, because DragMove does not return until the mouse
        /// button is released.
        /// </summary>
        private void DragMoveLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMoveLabel.Foreground = (Brush)this.Resources["SelectedColor"];
            this.DragMove();
        }

        private void DragMoveLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            this.DragMoveLabel.Foreground = (Brush)this.Resources["SelectionColor"];
        }

        private void DragMoveLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            this.DragMoveLabel.Foreground = (Brush)this.Resources["ThemeFont"];
        }

        private void SampleCloseBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.SCloseBtn.Source = CloseEnter;
        }

        private void SampleCloseBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.SCloseBtn.Source = CloseCH;
        }

        private void SampleCloseBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SCloseBtn.Source = ClosePres;
        }

        private void SampleCloseBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.SCloseBtn.Source = CloseCH;
        }

        private void MinBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.MinBtn.Source = MinEnter;
        }

        private void MinBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.MinBtn.Source = MinCH;
        }

        private void MinBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.MinBtn.Source = MinPres;
        }

        private void MinBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.MinBtn.Source = MinCH;
        }

        /// <summary>
        /// The preview's title label only changes colour; unlike DragMoveLabel, it does not move
        /// the window.
        /// </summary>
        private void SampleDragMoveLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.SampleDragMoveLabel.Foreground = (Brush)this.Resources["SelectedColor"];
        }

        private void SampleDragMoveLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            this.SampleDragMoveLabel.Foreground = (Brush)this.Resources["SelectionColor"];
        }

        private void SampleDragMoveLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            this.SampleDragMoveLabel.Foreground = (Brush)this.Resources["ThemeFont"];
        }

        private void CloseBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.CloseBtn.Source = CloseEnter;
        }

        private void CloseBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.CloseBtn.Source = CloseCH;
        }

        private void CloseBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.CloseBtn.Source = ClosePres;
        }

        /// <summary>
        /// Restores the normal image and starts the close animation; the window itself closes
        /// later, in Storyboard_Completed.
        /// </summary>
        private void CloseBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.CloseBtn.Source = CloseCH;
            CloseAnimation.Begin();
        }

        /// <summary>
        /// Switches the preview between the normal layout and the mini layout. Each branch first
        /// clears all three image slots, then reloads only the images for the target layout, then
        /// runs that layout's storyboard and updates the caption and flag.
        /// </summary>
        private void MnBtn_Click(object sender, MouseButtonEventArgs e)
        {
            if (NormalAndMin)
            {
                this.ClearAllImage();
                // In mini mode the background uses the window's own ThemeBackground resource, not
                // SampleThemeBackground.
                this.imgBorderMinMode.Background = (Brush)this.Resources["ThemeBackground"];
                // The image is read only if the path exists, so a missing file leaves the slot
                // empty instead of calling ReadImage.
                if (System.IO.File.Exists(BackgroundImageMinModeString))
                {
                    this.backgroundImageMinMode.Source = ThemeHelper.ReadImage(BackgroundImageMinModeString);
                }
                MinSize.Begin();
                MNBtn.Content = "N";
                NormalAndMin = false;
            }
            else
            {
                this.ClearAllImage();
                if (System.IO.File.Exists(BackgroundImageTopString))
                {
                    this.backgroundImageTop.Source = ThemeHelper.ReadImage(BackgroundImageTopString);
                    // The matching frame gets the sample background only when an image is actually
                    // shown; otherwise ClearAllImage leaves it transparent.
                    this.imgBorder1.Background = (Brush)this.Resources["SampleThemeBackground"];
                }
                if (System.IO.File.Exists(BackgroundImageInsideString))
                {
                    this.backgroundImageInside.Source = ThemeHelper.ReadImage(BackgroundImageInsideString);
                    this.imgBorder2.Background = (Brush)this.Resources["SampleThemeBackground"];
                }
                NormalSize.Begin();
                MNBtn.Content = "M";
                NormalAndMin = true;
            }
        }

        /// <summary>
        /// Empties the three preview image slots, makes their frames transparent and sets the
        /// matching CustomThemeData image properties to null. The static path fields are left
        /// untouched, so the chosen images can be reloaded later.
        /// </summary>
        private void ClearAllImage()
        {
            this.backgroundImageTop.Source = null;
            this.imgBorder1.Background = new SolidColorBrush(Colors.Transparent);
            CustomThemeData.BackgroundImageTop = null;
            this.backgroundImageInside.Source = null;
            this.imgBorder2.Background = new SolidColorBrush(Colors.Transparent);
            CustomThemeData.BackgroundImageInside = null;
            this.backgroundImageMinMode.Source = null;
            this.imgBorderMinMode.Background = new SolidColorBrush(Colors.Transparent);
            CustomThemeData.BackgroundImageMinMode = null;
        }
        #endregion

        /// <summary>
        /// Opens a fully expanded ColorDialog that starts at black. On OK, the colour is turned
        /// into a string, parsed into a brush, and stored both as the swatch's background and under
        /// the given resource key. Cancel changes nothing.
        /// </summary>
        private void ChangeColor(string ResourcesObject, Border border)
        {
            System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
            colorDialog.AllowFullOpen = true;
            colorDialog.FullOpen = true;
            colorDialog.ShowHelp = true;
            colorDialog.Color = System.Drawing.Color.Black;
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // For example, RGB(255, 0, 128) becomes "#FF0080", which BrushConverter parses to
                // an opaque SolidColorBrush. Any alpha is lost in the conversion.
                string ColorString = CustomThemeTool.colorRGBtoHx16(colorDialog.Color);
                Brush Color = (Brush)brushConverter.ConvertFromString(ColorString);
                border.Background = Color;
                // The brush is stored as a resource entry, and the save handlers later read that
                // entry back with ToString.
                this.Resources[ResourcesObject] = Color;
            }
        }

        /// <summary>
        /// Converts a System.Drawing colour to text that BrushConverter accepts. An empty colour
        /// gives "#000000"; otherwise ColorTranslator.ToHtml returns either "#RRGGBB" or, for a
        /// named colour, its name.
        /// </summary>
        public static string colorRGBtoHx16(System.Drawing.Color color)
        {
            if (color.IsEmpty)
            {
                return "#000000";
            }
            return System.Drawing.ColorTranslator.ToHtml(color);
        }
        private void SelectTopBtn_Click(object sender, RoutedEventArgs e)
        {
            // On OK the path is stored and previewed immediately if the file exists. Cancelling
            // the dialog counts as removing the image: the path goes back to "Null", the preview
            // and frame are cleared, and CustomThemeData.BackgroundImageTop is nulled.
            if (OpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (OpenFileDialog.FileName != null)
                {
                    this.imageTop.Content = "外边图片：已选择";
                    BackgroundImageTopString = OpenFileDialog.FileName;
                    if (File.Exists(BackgroundImageTopString))
                    {
                        this.backgroundImageTop.Source = ThemeHelper.ReadImage(BackgroundImageTopString);
                        this.imgBorder1.Background = (Brush)this.Resources["SampleThemeBackground"];
                    }
                }
            }
            else
            {
                this.imageTop.Content = "外边图片：未选择";
                BackgroundImageTopString = "Null";
                this.backgroundImageTop.Source = null;
                this.imgBorder1.Background = new SolidColorBrush(Colors.Transparent);
                CustomThemeData.BackgroundImageTop = null;
            }
        }

        /// <summary>
        /// Works the same way as SelectTopBtn_Click, but for the inner image slot, imgBorder2 and
        /// BackgroundImageInside.
        /// </summary>
        private void SelectInsideBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (OpenFileDialog.FileName != null)
                {
                    this.imageInside.Content = "里头图片：已选择";
                    BackgroundImageInsideString = OpenFileDialog.FileName;
                    if (File.Exists(BackgroundImageInsideString))
                    {
                        this.backgroundImageInside.Source = ThemeHelper.ReadImage(BackgroundImageInsideString);
                        this.imgBorder2.Background = (Brush)this.Resources["SampleThemeBackground"];
                    }
                }
            }
            else
            {
                this.imageInside.Content = "里头图片：未选择";
                BackgroundImageInsideString = "Null";
                this.backgroundImageInside.Source = null;
                this.imgBorder2.Background = new SolidColorBrush(Colors.Transparent);
                CustomThemeData.BackgroundImageInside = null;
            }
        }

        /// <summary>
        /// Unlike the other two pickers, this one only records the path; the mini image is shown
        /// when MnBtn_Click switches the preview to mini mode. Cancelling clears it in the same way
        /// as the others.
        /// </summary>
        private void SelectMinModeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (OpenFileDialog.FileName != null)
                {
                    this.imageMinMode.Content = "迷你图片：已选择";
                    BackgroundImageMinModeString = OpenFileDialog.FileName;
                }
            }
            else
            {
                this.imageMinMode.Content = "迷你图片：未选择";
                BackgroundImageMinModeString = "Null";
                this.backgroundImageMinMode.Source = null;
                this.imgBorderMinMode.Background = new SolidColorBrush(Colors.Transparent);
                CustomThemeData.BackgroundImageMinMode = null;
            }

        }

        private void borderColor1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ChangeColor("SampleThemeBrush",borderColor1);
        }

        private void borderColor2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeColor("SampleThemeBackground",borderColor2);
        }

        private void borderColor3_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeColor("SampleThemeFont", borderColor3);
        }

        /// <summary>
        /// These three colours are baked into the sample entries when they are created, so the list
        /// is rebuilt afterwards. This also clears any selection.
        /// </summary>
        private void borderColor4_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeColor("SampleThemeFontHistory", borderColor4);
            LoadSelection();
        }

        private void borderColor5_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeColor("SampleSelectionColor", borderColor5);
            LoadSelection();
        }

        private void borderColor6_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ChangeColor("SampleSelectedColor", borderColor6);
            LoadSelection();
        }

        //按钮 mode：0-进入 1-离开
        public void ButtonStoryboardSelect(Button button, int mode)
        {
            Storyboard storyboard = new Storyboard();
            DoubleAnimation HeightDoubleAnimation = new DoubleAnimation();
            DoubleAnimation WidthDoubleAnimation = new DoubleAnimation();

            HeightDoubleAnimation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 18));
            WidthDoubleAnimation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 18));
            Storyboard.SetTarget(HeightDoubleAnimation, button);
            Storyboard.SetTarget(WidthDoubleAnimation, button);
            Storyboard.SetTargetProperty(HeightDoubleAnimation, new PropertyPath("Height"));
            Storyboard.SetTargetProperty(WidthDoubleAnimation, new PropertyPath("Width"));
            switch (mode)
            {
                case 0:
                    HeightDoubleAnimation.To = 26;
                    WidthDoubleAnimation.To = 37;
                    break;
                case 1:
                    HeightDoubleAnimation.To = 25;
                    WidthDoubleAnimation.To = 35;
                    break;
            }
            storyboard.Children.Add(HeightDoubleAnimation);
            storyboard.Children.Add(WidthDoubleAnimation);
            // The animations already name the button as their target, so Begin only needs the
            // button as the containing object.
            storyboard.Begin(button);
        }

        /// <summary>
        /// Works the same way as ButtonStoryboardSelect, for the wider buttons: mode 0 grows them
        /// to 97 by 26 and mode 1 returns them to 95 by 25.
        /// </summary>
        public void ButtonStoryboardNormal(Button button, int mode)
        {
            Storyboard storyboard = new Storyboard();
            DoubleAnimation HeightDoubleAnimation = new DoubleAnimation();
            DoubleAnimation WidthDoubleAnimation = new DoubleAnimation();

            HeightDoubleAnimation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 18));
            WidthDoubleAnimation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 18));
            Storyboard.SetTarget(HeightDoubleAnimation, button);
            Storyboard.SetTarget(WidthDoubleAnimation, button);
            Storyboard.SetTargetProperty(HeightDoubleAnimation, new PropertyPath("Height"));
            Storyboard.SetTargetProperty(WidthDoubleAnimation, new PropertyPath("Width"));
            switch (mode)
            {
                case 0:
                    HeightDoubleAnimation.To = 26;
                    WidthDoubleAnimation.To = 97;
                    break;
                case 1:
                    HeightDoubleAnimation.To = 25;
                    WidthDoubleAnimation.To = 95;
                    break;
            }
            storyboard.Children.Add(HeightDoubleAnimation);
            storyboard.Children.Add(WidthDoubleAnimation);
            storyboard.Begin(button);
        }

        private void SaveCustomThemeBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardNormal(this.SaveCustomThemeBtn, 0);
        }

        private void SaveOtherCustomThemeBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardNormal(this.SaveOtherCustomThemeBtn, 0);
        }

        private void SaveOtherCustomThemeBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardNormal(this.SaveOtherCustomThemeBtn, 1);
        }

        private void SaveCustomThemeBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardNormal(this.SaveCustomThemeBtn, 1);
        }

        private void SelectTopBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardSelect(this.SelectTopBtn, 0);
        }

        private void SelectTopBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardSelect(this.SelectTopBtn, 1);
        }

        private void SelectInsideBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardSelect(this.SelectInsideBtn, 0);
        }

        private void SelectInsideBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardSelect(this.SelectInsideBtn, 1);
        }

        private void SelectMinModeBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardSelect(this.SelectMinModeBtn, 0);
        }

        private void SelectMinModeBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardSelect(this.SelectMinModeBtn, 1);
        }

        /// <summary>
        /// Saves the current sample colours and image paths through ThemeHelper, passing null as
        /// the last argument. The Save-as handler passes a chosen folder in that position instead.
        /// </summary>
        private void SaveCustomThemeButton_Click(object sender, RoutedEventArgs e)
        {
            // ToString on a SolidColorBrush gives "#AARRGGBB", for example "#FFFF0080" for a
            // colour picked as "#FF0080". These strings are what CreateCustomTheme receives.
            string ThemeBrush = this.Resources["SampleThemeBrush"].ToString();
            string ThemeBackground = this.Resources["SampleThemeBackground"].ToString();
            string ThemeFont = this.Resources["SampleThemeFont"].ToString();
            string ThemeFontHistory = this.Resources["SampleThemeFontHistory"].ToString();
            string SelectionColor = this.Resources["SampleSelectionColor"].ToString();
            string SelectedColor = this.Resources["SampleSelectedColor"].ToString();
            // An image that was chosen but has since disappeared aborts the save. The path is
            // reset to "Null" and its label updated, so a second click saves without that image.
            // The images are checked in the order top, inside, mini, and only the first missing
            // one is reported per click.
            if (BackgroundImageTopString != "Null" && File.Exists(BackgroundImageTopString) == false)
            {
                WpfMessage.ShowMessage("外边图片文件不存在！", "文件缺失", false);
                BackgroundImageTopString = "Null";
                imageTop.Content = "外边图片：未选择";
                
                return;
            }
            if (BackgroundImageInsideString != "Null" && File.Exists(BackgroundImageInsideString) == false)
            {
                WpfMessage.ShowMessage("里头图片文件不存在！", "文件缺失", false);
                BackgroundImageInsideString = "Null";
                imageInside.Content = "里头图片：未选择";
                return;
            }
            if (BackgroundImageMinModeString != "Null" && File.Exists(BackgroundImageMinModeString) == false)
            {
                WpfMessage.ShowMessage("迷你图片文件不存在！", "文件缺失", false);
                BackgroundImageMinModeString = "Null";
                imageMinMode.Content = "迷你图片：未选择";

                return;
            }
            themeHelper.CreateCustomTheme(ThemeBrush, ThemeBackground, ThemeFont, ThemeFontHistory,
                BackgroundImageTopString, BackgroundImageInsideString, BackgroundImageMinModeString,
                SelectionColor, SelectedColor, null);
            
        }

        /// <summary>
        /// Reads the same six colour strings as SaveCustomThemeButton_Click, then asks for a target
        /// folder. The theme is created only when the dialog returns OK and is given the chosen
        /// folder path.
        /// </summary>
        private void SaveOtherCustomThemeBtn_Click(object sender, RoutedEventArgs e)
        {
            string ThemeBrush = this.Resources["SampleThemeBrush"].ToString();
            string ThemeBackground = this.Resources["SampleThemeBackground"].ToString();
            string ThemeFont = this.Resources["SampleThemeFont"].ToString();
            string ThemeFontHistory = this.Resources["SampleThemeFontHistory"].ToString();
            string SelectionColor = this.Resources["SampleSelectionColor"].ToString();
            string SelectedColor = this.Resources["SampleSelectedColor"].ToString();
            
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = "选择保存位置：";
            folderBrowserDialog.ShowNewFolderButton = true;
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                themeHelper.CreateCustomTheme(ThemeBrush, ThemeBackground, ThemeFont, ThemeFontHistory,
                BackgroundImageTopString, BackgroundImageInsideString, BackgroundImageMinModeString,
                SelectionColor, SelectedColor, folderBrowserDialog.SelectedPath);
            }
        }

        private void OpenCustomThemeBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardNormal(this.OpenCustomThemeBtn, 0);
        }

        private void OpenCustomThemeBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardNormal(this.OpenCustomThemeBtn, 1);
        }

        /// <summary>
        /// Loads a saved theme into the editor. The user picks a folder, starting at
        /// ThemeHelper.ThemeFolderPath, that must contain CustomTheme.xml; otherwise a message is
        /// shown and nothing changes.
        /// </summary>
        private void OpenCustomThemeBtn_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = "选择自定义主题文件夹：";
            folderBrowserDialog.ShowNewFolderButton = false;
            folderBrowserDialog.SelectedPath = ThemeHelper.ThemeFolderPath;
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string CustomThemeFolderPath = folderBrowserDialog.SelectedPath;
                string customThemeFilePath = Path.Combine(CustomThemeFolderPath, "CustomTheme.xml");
                XmlDocument XmlDocument = new XmlDocument();
                // With no XmlResolver, Load does not fetch external DTDs or entities referenced by
                // the file.
                XmlDocument.XmlResolver = null;
                if (File.Exists(customThemeFilePath))
                {
                    XmlDocument.Load(Path.Combine(CustomThemeFolderPath, "CustomTheme.xml"));
                    
                    //初始化自定义主题
                    CheckCustomThemeFiles(CustomThemeFolderPath);
                    // Every value comes from the "data" attribute of a node under root//themeData.
                    // If a node or attribute is missing, SelectSingleNode or GetNamedItem returns
                    // null and the following .Attributes or .InnerText access throws, since this
                    // method has no catch.
                    string ThemeBrush = XmlDocument.SelectSingleNode("root//themeData//ThemeBrush").Attributes.GetNamedItem("data").InnerText;
                    string ThemeBackground = XmlDocument.SelectSingleNode("root//themeData//ThemeBackground").Attributes.GetNamedItem("data").InnerText;
                    string ThemeFont = XmlDocument.SelectSingleNode("root//themeData//ThemeFont").Attributes.GetNamedItem("data").InnerText;
                    string ThemeFontHistory = XmlDocument.SelectSingleNode("root//themeData//ThemeFontHistory").Attributes.GetNamedItem("data").InnerText;
                    string SelectionColor = XmlDocument.SelectSingleNode("root//themeData//SelectionColor").Attributes.GetNamedItem("data").InnerText;
                    string SelectedColor = XmlDocument.SelectSingleNode("root//themeData//SelectedColor").Attributes.GetNamedItem("data").InnerText;

                    // The brushes are stored before the image frames below read
                    // SampleThemeBackground, so the frames use the loaded background rather than
                    // the previous one.
                    this.Resources["SampleThemeBrush"] = brushConverter.ConvertFromString(ThemeBrush);
                    this.Resources["SampleThemeBackground"] = brushConverter.ConvertFromString(ThemeBackground);
                    this.Resources["SampleThemeFont"] = brushConverter.ConvertFromString(ThemeFont);
                    this.Resources["SampleThemeFontHistory"] = brushConverter.ConvertFromString(ThemeFontHistory);
                    this.Resources["SampleSelectionColor"] = brushConverter.ConvertFromString(SelectionColor);
                    this.Resources["SampleSelectedColor"] = brushConverter.ConvertFromString(SelectedColor);

                    // Image entries are either "Null" or a path relative to the theme folder. For
                    // example, folder "C:\Themes\Blue" with "top.png" becomes
                    // "C:\Themes\Blue\top.png".
                    BackgroundImageTopString = XmlDocument.SelectSingleNode("root//themeData//BackgroundImageTop").Attributes.GetNamedItem("data").InnerText;
                    BackgroundImageInsideString = XmlDocument.SelectSingleNode("root//themeData//BackgroundImageInside").Attributes.GetNamedItem("data").InnerText;
                    BackgroundImageMinModeString = XmlDocument.SelectSingleNode("root//themeData//BackgroundImageMinMode").Attributes.GetNamedItem("data").InnerText;
                    if (BackgroundImageTopString != "Null")
                    {
                        BackgroundImageTopString = Path.Combine(CustomThemeFolderPath,BackgroundImageTopString);
                        this.backgroundImageTop.Source = ThemeHelper.ReadImage(BackgroundImageTopString);
                        this.imgBorder1.Background = (Brush)this.Resources["SampleThemeBackground"];
                        this.imageTop.Content = "外边图片：已选择";
                    }
                    if (BackgroundImageInsideString != "Null")
                    {
                        BackgroundImageInsideString = Path.Combine(CustomThemeFolderPath,BackgroundImageInsideString);
                        this.backgroundImageInside.Source = ThemeHelper.ReadImage(BackgroundImageInsideString);
                        this.imgBorder2.Background = (Brush)this.Resources["SampleThemeBackground"];
                        this.imageInside.Content = "里头图片：已选择";
                    }
                    // The mini image is only recorded here, as in SelectMinModeBtn_Click; it is
                    // displayed when the preview switches to mini mode.
                    if (BackgroundImageMinModeString != "Null")
                    {
                        BackgroundImageMinModeString = Path.Combine(CustomThemeFolderPath, BackgroundImageMinModeString);
                        this.imageMinMode.Content = "迷你图片：已选择";
                    }
                    // Rebuilds the sample entries so they pick up the newly loaded history and
                    // selection colours.
                    this.LoadSelection();
                }
                else
                {
                    WpfMessage.ShowMessage("此文件夹不存在自定义主题核心文件！", "无法打开", false);
                }
            }
        }

        /// <summary>
        /// 检查主题文件是否缺失图片。建议在初始化主题前检查
        /// </summary>
        /// <param name="themeFolderPath">主题文件夹路径</param>
        private void CheckCustomThemeFiles(string themeFolderPath)
        {
            // Reads the theme file a second time and collects the three image entries. For each
            // entry that is not "Null" and whose file is missing under the folder, it shows one
            // message, so up to three warnings can appear.
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(Path.Combine(themeFolderPath, "CustomTheme.xml"));
            List<string> BackgroundImage = new List<string>();
            BackgroundImage.Add(xmlDocument.SelectSingleNode("root//themeData//" +
                "BackgroundImageTop").Attributes.GetNamedItem("data").InnerText);
            BackgroundImage.Add(xmlDocument.SelectSingleNode("root//themeData//" +
                "BackgroundImageInside").Attributes.GetNamedItem("data").InnerText);
            BackgroundImage.Add(xmlDocument.SelectSingleNode("root//themeData//" +
                "BackgroundImageMinMode").Attributes.GetNamedItem("data").InnerText);
            foreach (string i in BackgroundImage)
            {
                if (!File.Exists(Path.Combine(themeFolderPath,i)) && i != "Null")
                {
                    WpfMessage.ShowMessage("自定义主题缺失图片文件！", "无法打开", false);
                }
            }
        }

        private void MNBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            // The MNBtn hover colours come from the window's SelectionColor and ThemeFont
            // resources, not from the Sample* ones.
            this.MNBtn.Foreground = (Brush)this.Resources["SelectionColor"];
        }

        private void MNBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.MNBtn.Foreground = (Brush)this.Resources["ThemeFont"];
        }

        private void descriptionBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardNormal(this.descriptionBtn, 0);
        }

        private void descriptionBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ButtonStoryboardNormal(this.descriptionBtn, 1);
        }

        /// <summary>
        /// Shows the description text provided by AppInfo.GetCustomThemeDescription in the shared
        /// message helper.
        /// </summary>
        private void descriptionBtn_Click(object sender, RoutedEventArgs e)
        {
            WpfMessage.ShowMessage(appInfo.GetCustomThemeDescription(), "自定义主题说明", false);
        }
    }
}
