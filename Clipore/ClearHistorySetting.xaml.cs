/*
 * Runs a small settings window where the user picks a history count from 100 to 600 and one of two
 * clearing actions, then saves both choices as list indices in application settings. Loading fills
 * the two lists, plays the Show storyboard and restores the saved indices. The close button plays
 * the Close storyboard, and Save writes settings only when a choice differs from what is stored.
 * Hover handlers swap close-button images, recolour the title label and resize the Save button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

namespace Clipore
{
    /// <summary>
    /// ClearHistorySetting.xaml 的交互逻辑
    /// </summary>
    public partial class ClearHistorySetting : Window
    {
        /// <summary>
        /// Fetched from resources in Window_Loaded, so the close button's MouseUp relies on the
        /// window having loaded first.
        /// </summary>
        Storyboard CloseAnimation;

        /// <summary>
        /// Normal, hover and pressed images for the close button, swapped by its mouse handlers.
        /// </summary>
        BitmapImage CloseCH = new BitmapImage(new Uri("Resources/关闭.png", UriKind.Relative));
        BitmapImage CloseEnter = new BitmapImage(new Uri("Resources/关闭Enter.png", UriKind.Relative));
        BitmapImage ClosePres = new BitmapImage(new Uri("Resources/关闭Pres.png", UriKind.Relative));

        WpfMessageHelper wpfMessage = new WpfMessageHelper();

        public ClearHistorySetting()
        {
            InitializeComponent();
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            Close();
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The lists must be filled before their SelectedIndex is restored, because the stored
            // values are positions in these lists; for example, index 2 selects "300".
            string[] items = new string[6] { "100", "200", "300", "400", "500", "600"};
            countItem.ItemsSource = items;

            // Index 0 clears the earliest records and index 1 clears all records; this order must
            // match the index stored in CWC_Control.
            controlItem.Items.Add("清理最早的记录");
            controlItem.Items.Add("清理全部记录");
            
            Storyboard story = (Storyboard)this.Resources["Show"];

            CloseAnimation = (System.Windows.Media.Animation.Storyboard)this.Resources["Close"];
            
            story.Begin();
            countItem.SelectedIndex = Properties.Settings.Default.CWC;
            controlItem.SelectedIndex = Properties.Settings.Default.CWC_Control;
        }
        //标题控制
        #region 拖动
        private void DragMoveLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The title label's colour follows the mouse: pressed, hover and normal each take a
            // brush from the window resources.
            DragMoveLabel.Foreground = (Brush)this.Resources["SelectedColor"];
        }

        private void DragMoveLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)this.Resources["SelectionColor"];
        }

        private void DragMoveLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            DragMoveLabel.Foreground = (Brush)this.Resources["ThemeFont"];
        }
        #endregion
        //关闭窗口
        #region close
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
            // Releasing resets the image and starts the Close animation instead of calling Close
            // directly.
            CloseAnimation.Begin();
        }
        #endregion

        #region 保存设置的动画
        /// <summary>
        /// Builds a fresh 18 ms storyboard that animates the button's Height and Width together;
        /// mode 0 grows it to 26 by 97 and mode 1 returns it to 25 by 95, while any other mode
        /// leaves both targets unset.
        /// </summary>
        public void ButtonStoryboardNormal(System.Windows.Controls.Button button, int mode)
        {
            Storyboard storyboard = new System.Windows.Media.Animation.Storyboard();
            DoubleAnimation myDoubleAnimation = new DoubleAnimation();
            DoubleAnimation myDoubleAnimation2 = new DoubleAnimation();
            myDoubleAnimation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 18));
            myDoubleAnimation2.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 18));
            Storyboard.SetTarget(myDoubleAnimation, button);
            Storyboard.SetTarget(myDoubleAnimation2, button);
            Storyboard.SetTargetProperty(myDoubleAnimation, new PropertyPath("Height"));
            Storyboard.SetTargetProperty(myDoubleAnimation2, new PropertyPath("Width"));

            switch (mode)
            {
                case 0:
                    myDoubleAnimation.To = 26;
                    myDoubleAnimation2.To = 97;
                    break;
                case 1:
                    myDoubleAnimation.To = 25;
                    myDoubleAnimation2.To = 95;
                    break;
            }
            storyboard.Children.Add(myDoubleAnimation);
            storyboard.Children.Add(myDoubleAnimation2);

            storyboard.Begin(button);
        }

        private void saveBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            ButtonStoryboardNormal(saveBtn, 0);
        }

        private void saveBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            ButtonStoryboardNormal(saveBtn, 1);
        }

        #endregion

        #region 保存设置
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Saving does nothing unless both lists have a selection.
            if(countItem.SelectedItem != null && controlItem.SelectedItem != null)
            {
                int count, control;
                count = countItem.SelectedIndex;
                control = controlItem.SelectedIndex;

                // Writing and the success message happen only when at least one index changed, so
                // pressing Save with unchanged choices gives no feedback.
                if (count != Properties.Settings.Default.CWC || control != Properties.Settings.Default.CWC_Control)
                {      //true说明有修改，则储存
                    Properties.Settings.Default.CWC = count;
                    Properties.Settings.Default.CWC_Control = control;
                                   
                    // Save persists the new values; without it they last only while the program
                    // runs.
                    Properties.Settings.Default.Save();

                    wpfMessage.ShowMessage("保存成功！", "保存结果", false);
                }
            }
        }
        #endregion
    }
}
