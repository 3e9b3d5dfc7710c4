/*
 * Code-behind for a search dialog that finds a clipboard history entry by month and day and
 * selects it in a list box owned by another window. On load, the two combo boxes are filled with
 * the strings "1"–"12" and "1"–"31". The chosen indexes map back to those strings, which are
 * compared with HistoryConfig's parallel historyMonth and historyday lists. A match selects the
 * entry at the same index in the history list box and scrolls it into view. Otherwise a message
 * box reports that nothing was found.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Clipore
{
    /// <summary>
    /// FindHistoryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FindHistoryWindow : Window
    {
        BitmapImage CloseCH = new BitmapImage(new System.Uri("Resources/关闭.png", System.UriKind.Relative));
        BitmapImage CloseEnter = new BitmapImage(new System.Uri("Resources/关闭Enter.png", System.UriKind.Relative));
        BitmapImage ClosePres = new BitmapImage(new System.Uri("Resources/关闭Pres.png", System.UriKind.Relative));
        WpfMessageHelper wpfMessage = new WpfMessageHelper();
        Storyboard CloseAnimation;
        ListBox historyListBox;
        List<string> months = new List<string>();
        List<string> days = new List<string>();

        /// <summary>
        /// The caller's list box is kept so that search results can be selected in it directly.
        /// </summary>
        public FindHistoryWindow(ListBox listBox)
        {
            InitializeComponent();
            historyListBox = listBox;

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Months are added as "1" to "12" with no leading zero. The search compares them as
            // exact strings, so "3" would not match a stored "03".
            for (int i = 1; i < 13; i++)
            {
                months.Add(i.ToString());
            }
            for (int i = 1; i < 32; i++)
            {
                days.Add(i.ToString());
            }
            monthFindItem.ItemsSource = months;
            dayFindItem.ItemsSource = days;

            Storyboard ShowAnimation = (Storyboard)Resources["Show"];
            // CloseAnimation is assigned only here, so the close button depends on Loaded having
            // run.
            CloseAnimation = (Storyboard)Resources["Close"];
            ShowAnimation.Begin();
        }

        private void Storyboard_Completed(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Mode 0 enlarges the button to 97×26 and mode 1 restores it to 95×25, each over 18 ms.
        /// </summary>
        public void ButtonStoryboardNormal(Button button, int mode)//按钮动画
        {
            Storyboard storyboard = new Storyboard();
            DoubleAnimation heightChange = new DoubleAnimation();
            DoubleAnimation widthChange = new DoubleAnimation();
            heightChange.Duration = new System.Windows.Duration(new System.TimeSpan(0, 0, 0, 0, 18));
            widthChange.Duration = new System.Windows.Duration(new System.TimeSpan(0, 0, 0, 0, 18));
            Storyboard.SetTarget(heightChange, button); Storyboard.SetTarget(widthChange, button);
            Storyboard.SetTargetProperty(heightChange, new PropertyPath("Height"));
            Storyboard.SetTargetProperty(widthChange, new PropertyPath("Width"));
            switch (mode)
            {
                case 0:
                    heightChange.To = 26; widthChange.To = 97;
                    break;
                case 1:
                    heightChange.To = 25; widthChange.To = 95;
                    break;
            }
            storyboard.Children.Add(heightChange);
            storyboard.Children.Add(widthChange);
            storyboard.Begin(button);
        }

        private void DragMoveLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)Resources["SelectedColor"];
        }

        private void DragMoveLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)Resources["SelectionColor"];
        }

        private void DragMoveLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)Resources["ThemeFont"];
        }

        private void CloseBtn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            CloseBtn.Source = CloseEnter;
        }

        private void CloseBtn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)//离开态
        {
            CloseBtn.Source = CloseCH;
        }

        private void CloseBtn_MouseDown(object sender, MouseButtonEventArgs e)//鼠标按下
        {
            CloseBtn.Source = ClosePres;
        }

        private void CloseBtn_MouseUp(object sender, MouseButtonEventArgs e)//鼠标正常
        {
            CloseBtn.Source = CloseCH;
            // Starts the close storyboard, and Storyboard_Completed closes the window once it
            // finishes.
            CloseAnimation.Begin();
        }

        private void FindBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            ButtonStoryboardNormal(FindBtn, 0);
        }

        private void FindBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            ButtonStoryboardNormal(FindBtn, 1);
        }

        private void FindBtn_Click(object sender, RoutedEventArgs e)//寻找项目
        {
            // If either combo box has no selection, the click does nothing.
            if (monthFindItem.SelectedItem != null && dayFindItem.SelectedItem != null)
            {
                foreach (string str in HistoryConfig.historyMonth)
                {
                    if (str == months[monthFindItem.SelectedIndex])
                    {
                        for (int i = 0; i < HistoryConfig.historyday.Count; i++)
                        {
                            // Index i must line up across historyMonth, historyday and the history
                            // list box items. For example, month "3" and day "15" select the first
                            // i where historyMonth[i] is "3" and historyday[i] is "15".
                            if (HistoryConfig.historyMonth[i] == str && HistoryConfig.historyday[i] == days[dayFindItem.SelectedIndex])
                            {
                                historyListBox.SelectedIndex = i;
                                historyListBox.ScrollIntoView(historyListBox.Items[i]);
                                // Returning here stops at the first match and also skips the
                                // not-found message below.
                                return;
                            }
                        }
                    }
                }
                wpfMessage.ShowMessage("未找到指定剪贴记录。", "结果", false);
            }
        }
    }
}
