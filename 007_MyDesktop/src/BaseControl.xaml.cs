/*
 * Hosts a panel, wb, that slides diagonally on a canvas between the top-left origin and a
 * bottom-right corner computed from the host window's size. A button, star, is shown while the
 * panel is away. Clicking star runs stdStart, which brings wb to the origin. When the pointer
 * later leaves wb, a 500 ms timer runs stdEnd to send it back to the corner, unless the pointer
 * entered or clicked in the meantime. The storyboards come from XAML resources, get their
 * animations added in code and follow window resizes, and star.Tag records which resting state the
 * control is in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Threading;


namespace MyDesktop
{
    /// <summary>
    /// BaseControl.xaml 的交互逻辑
    /// </summary>
    public partial class BaseControl : UserControl
    {
        Rect rc = SystemParameters.WorkArea;
        DispatcherTimer tmr = new DispatcherTimer();
        /// <summary>
        /// MouseEnter and MouseDown on wb clear this flag; the delayed slide-out runs only while it
        /// is still true.
        /// </summary>
        public bool ishide = true;
        public bool state = false;
        public Storyboard stdStart;     //正向（隐藏）
        public Storyboard stdEnd;         //反向（显示）
        private DoubleAnimation animationTop1;
        private DoubleAnimation animationLeft1;
        private DoubleAnimation animationTop2;
        private DoubleAnimation animationLeft2;
        /// <summary>
        /// The window must already be laid out, because MoveTrack reads its ActualWidth and
        /// ActualHeight.
        /// </summary>
        public BaseControl(Window win)
        {
            InitializeComponent();
            win.SizeChanged += new SizeChangedEventHandler(Window_SizeChanged);
            stdStart = (Storyboard)this.Resources["start"];
            stdEnd = (Storyboard)this.Resources["end"];
            MoveTrack(win);
            // After sliding in, wb stays shown, star hides and the leave handler is attached;
            // removing the handler first keeps it to a single subscription when this runs again.
            stdStart.Completed += delegate(object sender, EventArgs e)
            {
                wb.Visibility = Visibility.Visible;
                star.Visibility = Visibility.Hidden;
                ishide = true;
                state = true;
                star.Tag = "隐藏";
                stdStart.Pause(wb);
                wb.MouseLeave -= new MouseEventHandler(wb_MouseLeave);
                wb.MouseLeave += new MouseEventHandler(wb_MouseLeave);//初始化鼠标事件              
            };
            // After sliding out, wb collapses and star returns with Tag 显示, the only state
            // star_Click acts on.
            stdEnd.Completed += delegate(object sender, EventArgs e)
            {
                wb.Visibility = Visibility.Collapsed;
                star.Visibility = Visibility.Visible;
                ishide = false;
                state = false;
                star.Tag = "显示";
                stdEnd.Pause(wb);
            };
        }

        private void MoveTrack(Window win)
        {
            // The panel fills the window minus fixed margins, so a 1280 by 800 window gives 1060
            // by 485; a window under 220 wide or 315 tall yields a negative size.
            double nextPostionWidth = win.ActualWidth - 200 - 20;
            double nextPostionHeight = win.ActualHeight - 135 - 180;
            this.Width = nextPostionWidth;
            this.Height = nextPostionHeight;
            gridctl.Width = nextPostionWidth;
            gridctl.Height = nextPostionHeight;
            wb.Width = nextPostionWidth;
            wb.Height = nextPostionHeight;
            // Four animations of 0.8 s each move Canvas.Top and Canvas.Left together: the pair
            // added to stdEnd runs from 0 to the corner, and the pair added to stdStart runs from
            // the corner back to 0.
            animationTop1 = new DoubleAnimation();
            animationTop1.From = 0;
            animationTop1.To = nextPostionHeight;
            animationTop1.Duration = TimeSpan.FromSeconds(.8);
            Storyboard.SetTarget(animationTop1, this.wb);
            Storyboard.SetTargetProperty(animationTop1, new PropertyPath("(Canvas.Top)"));
            stdEnd.Children.Add(animationTop1);

            animationLeft1 = new DoubleAnimation();
            animationLeft1.From = 0;
            animationLeft1.To = nextPostionWidth;
            animationLeft1.Duration = TimeSpan.FromSeconds(.8);
            Storyboard.SetTarget(animationLeft1, this.wb);
            Storyboard.SetTargetProperty(animationLeft1, new PropertyPath("(Canvas.Left)"));
            stdEnd.Children.Add(animationLeft1);
            animationTop2 = new DoubleAnimation();
            animationTop2.From = nextPostionHeight;
            animationTop2.To = 0;
            animationTop2.Duration = TimeSpan.FromSeconds(.8);
            Storyboard.SetTarget(animationTop2, this.wb);
            Storyboard.SetTargetProperty(animationTop2, new PropertyPath("(Canvas.Top)"));
            stdStart.Children.Add(animationTop2);

            animationLeft2 = new DoubleAnimation();
            animationLeft2.From = nextPostionWidth;
            animationLeft2.To = 0;
            animationLeft2.Duration = TimeSpan.FromSeconds(.8);
            Storyboard.SetTarget(animationLeft2, this.wb);
            Storyboard.SetTargetProperty(animationLeft2, new PropertyPath("(Canvas.Left)"));
            stdStart.Children.Add(animationLeft2);
        }

        /// <summary>
        /// 窗口大小发生变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Recomputes the same sizes as MoveTrack and moves only the corner-side endpoints of
            // the existing animations, leaving the 0 ends fixed; the animation fields must already
            // have been created by MoveTrack.
            Window win = (Window)sender;
            double nextPostionWidth = win.ActualWidth - 200 - 20;
            double nextPostionHeight = win.ActualHeight - 135 - 180;
            this.Width = nextPostionWidth;
            this.Height = nextPostionHeight;
            gridctl.Width = nextPostionWidth;
            gridctl.Height = nextPostionHeight;
            wb.Width = nextPostionWidth;
            wb.Height = nextPostionHeight;
            animationTop1.To = nextPostionHeight;
            animationLeft1.To = nextPostionWidth;
            animationTop2.From = nextPostionHeight;
            animationLeft2.From = nextPostionWidth;
        }

        #region 鼠标事件
        private void wb_MouseLeave(object sender, MouseEventArgs e)
        {
            // Each leave starts a 500 ms timer that fires once, since tmr_Elapsed stops it on its
            // first tick.
            tmr.Interval = new TimeSpan(0, 0, 0, 0, 500);
            tmr.Tick += new EventHandler(tmr_Elapsed);
            tmr.Start();
        }
        private void tmr_Elapsed(object sender, EventArgs e)
        {
            // ishide is checked when the timer fires, so entering or clicking wb within the 500 ms
            // cancels the slide-out.
            if (ishide)
                stdEnd.Begin();
            tmr.Stop();
        }
        private void wb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ishide = false;
        }
        private void wb_MouseEnter(object sender, MouseEventArgs e)
        {
            ishide = false;
        }
        #endregion

        private void star_Click(object sender, RoutedEventArgs e)//向左隐藏事件
        {
            if (star.Tag != null && star.Tag.ToString().Equals("显示"))
            {
                // The leave handler is detached during the slide-in, so leaving wb mid-animation
                // cannot schedule a slide-out; stdStart's Completed handler attaches it again.
                wb.MouseLeave -= new MouseEventHandler(wb_MouseLeave);
                state = false;
                ishide = false;
                wb.Visibility = Visibility.Visible;
                star.Visibility = Visibility.Hidden;
                // Calling Stop before Begin makes the slide restart from its From values.
                stdStart.Stop();
                stdStart.Begin();
            }
        }
    }
}
