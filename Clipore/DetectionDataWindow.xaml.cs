/*
 * Code-behind for a window that edits the detection rules, each a text plus a match type, which
 * decide whether clipboard text gets recorded. The rules live in the static XML document held by
 * DetectionHelper. On load, the list box is rebuilt from that document's dataList children. Add,
 * remove and remove-all write through a DetectionHelper instance and update the list box in step.
 * Three collections stay aligned by position: the list box items, DetectionListBoxItemClass and
 * the XML data nodes. Buttons grow slightly on hover, and the window closes once its close
 * storyboard runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml;

namespace Clipore
{
    public partial class DetectionDataWindow : Window
    {

        /// <summary>
        /// Taken from the window resources in the constructor and started when the close button is
        /// released.
        /// </summary>
        private Storyboard CloseAnimation;

        private ThemeHelper ThemeHelper;
        /// <summary>
        /// Close-button images for the normal, hover and pressed states, swapped by the CloseBtn
        /// mouse handlers.
        /// </summary>
        private BitmapImage CloseCH = new BitmapImage(new Uri("Resources/关闭.png", UriKind.Relative));
        private BitmapImage CloseEnter = new BitmapImage(new Uri("Resources/关闭Enter.png", UriKind.Relative));
        private BitmapImage ClosePres = new BitmapImage(new Uri("Resources/关闭Pres.png", UriKind.Relative));
        private DetectionHelper detectionHelper = new DetectionHelper();

        private WpfMessageHelper wpfMessage = new WpfMessageHelper();
        /// <summary>
        /// One entry per list box item, in the same order, holding the borders whose brushes are
        /// restyled on hover and selection.
        /// </summary>
        private List<ItemClass> DetectionListBoxItemClass = new List<ItemClass>();
        /// <summary>
        /// Position of the item whose selected highlight is showing, or -1 for none. It is reset
        /// whenever items are removed, because positions shift.
        /// </summary>
        private int indexListBox = -1;
        public DetectionDataWindow()
        {
            InitializeComponent();
            Storyboard Show = (Storyboard)Resources["Show"];
            CloseAnimation = (Storyboard)Resources["Close"];
            Show.Begin();
            ThemeHelper = new ThemeHelper(this);
            // Applies the theme saved in settings to this window.
            ThemeHelper.ChangeTheme(Properties.Settings.Default.Theme, true);
        }

        private void CloseBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            CloseBtn.Source = CloseEnter;
        }

        private void CloseBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            CloseBtn.Source = CloseCH;
        }

        private void CloseBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CloseBtn.Source = ClosePres;
        }

        private void CloseBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            CloseBtn.Source = CloseCH;
            // The window is not closed here; Storyboard_Completed closes it after the animation
            // finishes.
            CloseAnimation.Begin();
        }

        private void DragMoveLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The colour is set before DragMove, because DragMove does not return until the mouse
            // button is released.
            DragMoveLabel.Foreground = (Brush)Resources["SelectedColor"];
            DragMove();
        }

        private void DragMoveLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)Resources["SelectionColor"];
        }

        private void DragMoveLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)Resources["ThemeFont"];
        }

        /// <summary>
        /// Animates a button's size over 18 ms. Mode 0 grows it to 21 by 82 for hover, and mode 1
        /// returns it to 20 by 80. Any other mode leaves both To values unset.
        /// </summary>
        public void ButtonStoryboard(Button button, int mode)
        {
            Storyboard storyboard = new Storyboard();
            DoubleAnimation height = new DoubleAnimation();
            DoubleAnimation width = new DoubleAnimation();
            height.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 18));
            width.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 18));
            Storyboard.SetTarget(height, button);
            Storyboard.SetTarget(width, button);
            Storyboard.SetTargetProperty(height, new PropertyPath(Button.HeightProperty));
            Storyboard.SetTargetProperty(width, new PropertyPath(Button.WidthProperty));
            switch (mode)
            {
                case 0:
                    height.To = 21;
                    width.To = 82;
                    break;
                case 1:
                    height.To = 20;
                    width.To = 80;
                    break;
            }
            storyboard.Children.Add(height);
            storyboard.Children.Add(width);
            // Passing the button as the containing object lets the storyboard target it directly,
            // without a name scope lookup.
            storyboard.Begin(button);
        }

        private void AddDataBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            ButtonStoryboard(AddDataBtn, 0);
        }

        private void AddDataBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            ButtonStoryboard(AddDataBtn, 1);

        }


        private void RemoveDataBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            ButtonStoryboard(RemoveDataBtn, 0);
        }

        private void RemoveDataBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            ButtonStoryboard(RemoveDataBtn, 1);
        }

        /// <summary>
        /// Closes the window when the storyboard wired to this handler completes.
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            Close();
        }

        private void AddDataBtn_Click(object sender, RoutedEventArgs e)
        {
            // A type must be chosen and the text must be non-empty before anything is checked or
            // stored.
            if (typeBox.SelectedItem != null && !(string.IsNullOrEmpty(dataBox.Text)))
            {
                XmlNode Node = DetectionHelper.DetectionDocument.SelectSingleNode("root//dataList");
                // Rejects a rule only when both type index and text match an existing one. The
                // same text under the other type is still allowed.
                for (int i = 0; i < Node.ChildNodes.Count; i++)
                {
                    var args = Node.ChildNodes[i].Attributes.GetNamedItem("args").InnerText;
                    int index = int.Parse(Node.ChildNodes[i].Attributes.GetNamedItem("index").InnerText);
                    if (typeBox.SelectedIndex == index && dataBox.Text== args)
                    {
                        wpfMessage.ShowMessage("已存在指定类型参数，无法添加", "添加结果", false);
                        return;
                    }
                }
                int selectedIndex = typeBox.SelectedIndex;
                // Saves to the XML file first and then appends the visual item, so the item lands
                // at the same position as the new data node.
                detectionHelper.Add(dataBox.Text, selectedIndex);
                AddListBoxItem(dataBox.Text, selectedIndex);
                // Clears the input so the next rule starts empty.
                dataBox.Text = null;
            }
            else
            {
                wpfMessage.ShowMessage("请确保已选择参数类型并填写检测文本！", "无法添加", false);
            }

        }

        private void RemoveDataBtn_Click(object sender, RoutedEventArgs e)
        {
            if (DetectionListBox.SelectedItem != null)
            {
                // The previously highlighted item may shift position or be the one removed, so its
                // tracked index is dropped.
                indexListBox = -1;
                var index = DetectionListBox.SelectedIndex;
                // The same position is removed from the list box, the item list and the XML nodes,
                // keeping all three aligned.
                DetectionListBox.Items.RemoveAt(index);
                DetectionListBoxItemClass.RemoveAt(index);
                detectionHelper.Remove(index);
            }
        }

        private void RemoveAllDataBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            ButtonStoryboard(RemoveAllDataBtn, 0);
        }

        private void RemoveAllDataBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            ButtonStoryboard(RemoveAllDataBtn, 1);
        }

        private void RemoveAllDataBtn_Click(object sender, RoutedEventArgs e)
        {
            if (DetectionListBox.Items.Count != 0)
            {
                // Nothing is removed unless the confirmation dialog returns true.
                if (wpfMessage.ShowMessage("是否移除所有检测参数？", "移除所有检测参数", true))
                {
                    indexListBox = -1;
                    DetectionListBox.Items.Clear();
                    DetectionListBoxItemClass.Clear();
                    detectionHelper.RemoveAll();
                }
            }
        }

        /// <summary>
        /// Moves the selected highlight from the previous item to the new one.
        /// </summary>
        private void DetectionListBox_SelectionChanged(ListBox listBox)
        {
            if (listBox.SelectedItem != null)
            {
                if (indexListBox > -1)
                {
                    // IsSelected is cleared before restyling, because BorderBackgroundChange
                    // ignores selected items.
                    DetectionListBoxItemClass[indexListBox].IsSelected = false;
                    BorderBackgroundChange(DetectionListBoxItemClass[indexListBox], ThemeHelper.SelectionColor, new SolidColorBrush(Colors.Transparent), 1);
                }
                indexListBox = listBox.SelectedIndex;

                // Uses a border thickness of 3 for the selected style, against 1 for hover.
                // IsSelected is set only afterwards, so that this call is not skipped.
                BorderBackgroundChange(DetectionListBoxItemClass[indexListBox], new SolidColorBrush(Colors.Transparent), ThemeHelper.SelectedColor, 3);
                DetectionListBoxItemClass[indexListBox].IsSelected = true;
            }
        }

        /// <summary>
        /// Rebuilds the list from the XML document in node order. It then subscribes the selection
        /// handler, which receives the list box itself.
        /// </summary>
        private void LoadConfig()
        {
            XmlNode Node = DetectionHelper.DetectionDocument.SelectSingleNode("root//dataList");
            DetectionListBoxItemClass.Clear();
            DetectionListBox.Items.Clear();
            for (int i = 0; i < Node.ChildNodes.Count; i++)
            {
                // The type is read from each node's index attribute. Rule text comes from its args
                // attribute.
                AddListBoxItem(Node.ChildNodes[i].Attributes.GetNamedItem("args").InnerText, int.Parse(Node.ChildNodes[i].Attributes.GetNamedItem("index").InnerText));
            }
            DetectionListBox.SelectionChanged += (sender, e) => DetectionListBox_SelectionChanged(DetectionListBox);
        }

        /// <summary>
        /// Builds one list entry: a horizontal panel with a bold type number and the rule text,
        /// wrapped in an inner border and an outer 35 by 140 border. It then records both borders
        /// in an ItemClass.
        /// </summary>
        private void AddListBoxItem(string name, int index)
        {
            double Height = 35;
            double Width = 140;
            ListBoxItem listBoxItem = new ListBoxItem();
            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;

            SolidColorBrush brush = new SolidColorBrush(ThemeHelper.HistoryColor);
            stackPanel.Children.Add(new Label
            {
                Foreground = brush,
                Content = "(" + (index + 1) + ")",
                FontWeight = FontWeights.ExtraBold
            });
            stackPanel.Children.Add(new Label
            {
                Foreground = brush,
                Content = name
            });
            Border border = new Border()
            {
                Height = Height,
                Width = Width
            };
            border.CornerRadius = new CornerRadius(15, 15, 15, 15);
            border.BorderThickness = new Thickness(1);

            Border border1 = new Border();
            border1.CornerRadius = new CornerRadius(15, 15, 15, 15);
            border1.BorderThickness = new Thickness(1);
            border1.Child = stackPanel;
            // The inner border starts with a transparent background and the theme's selection
            // colour on its edge.
            border1.Background = new SolidColorBrush(Colors.Transparent);
            border1.BorderBrush = ThemeHelper.SelectionColor;

            ItemClass itemClass = new ItemClass();
            itemClass.ItemBorder = border;
            itemClass.BorderOriginal = border1;
            itemClass.ItemBorder.Child = border1;
            // Hover swaps which border carries the coloured edge. BorderBackgroundChange skips
            // this while the item is selected, so hovering never erases the selected style.
            itemClass.ItemBorder.MouseEnter += (sender, e) => BorderBackgroundChange(itemClass, new SolidColorBrush(Colors.Transparent), ThemeHelper.SelectedColor, 1);
            itemClass.ItemBorder.MouseLeave += (sender, e) => BorderBackgroundChange(itemClass, ThemeHelper.SelectionColor, new SolidColorBrush(Colors.Transparent), 1);
            DetectionListBoxItemClass.Add(itemClass);
            listBoxItem.Content = itemClass.ItemBorder;
            listBoxItem.Style = (Style)App.Current.Resources["ListBoxItemStyle1"];
            DetectionListBox.Items.Add(listBoxItem);
        }

        /// <summary>
        /// Sets the inner border's brush and the outer border's brush and thickness, unless the
        /// item is currently selected.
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
        /// The list is filled once the window has loaded and its named controls are available.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadConfig();
        }

        private void SeeDataBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            ButtonStoryboard(SeeDataBtn, 0);
        }

        private void SeeDataBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            ButtonStoryboard(SeeDataBtn, 1);
        }

        private void SeeDataBtn_Click(object sender, RoutedEventArgs e)
        {
            if (DetectionListBox.SelectedItem != null)
            {
                // Reads the rule at the selected position straight from the XML. This relies on
                // list order matching node order.
                XmlNode Node = DetectionHelper.DetectionDocument.SelectSingleNode("root//dataList");
                var args = Node.ChildNodes[DetectionListBox.SelectedIndex].Attributes.GetNamedItem("args").InnerText;
                int index = int.Parse(Node.ChildNodes[DetectionListBox.SelectedIndex].Attributes.GetNamedItem("index").InnerText);
                // Converts the stored zero-based type to the one-based number used in titles and
                // descriptions.
                index = index + 1;
                wpfMessage.ShowMessage(args, "参数类型-(" + index + ")", false);
            }
        }

        private void DescriptionBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            ButtonStoryboard(DescriptionBtn, 0);
        }

        private void DescriptionBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            ButtonStoryboard(DescriptionBtn, 1);

        }

        private void DescriptionBtn_Click(object sender, RoutedEventArgs e)
        {
            // Explains the two rule types, numbered (1) and (2), as stored indexes 0 and 1. It
            // also notes that empty and repeated clipboard text is ignored.
            var message = "参数类型及检测文本是必须选择和填写的。" + Environment.NewLine + "(1)包含此文本 - 剪贴记录包含检测文本软件将不会记录" + Environment.NewLine + "(2)等于此文本 - 剪贴记录是检测文本将不会记录。" + Environment.NewLine + Environment.NewLine + Environment.NewLine + "启用检测类型功能后，软件默认会忽略剪贴记录为空或重复性。";
            wpfMessage.ShowMessage(message, "检测参数说明", false);
        }
    }
}
