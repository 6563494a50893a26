/*
 * A WPF window that acts as a custom message box, showing a title, a message text and one of four
 * button groups chosen by the mode. Each button handler writes an MB_RESULT into the public
 * mb_Result field and then closes the window, so a caller that shows the window with ShowDialog
 * reads that field after it returns. Pressing the left mouse button on the window lets the user
 * drag it.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace GalneRia.Common.Controls
{
    public partial class MessageBoxControl : Window
    {
        /// <summary>
        /// Read by callers after the window closes; until a button handler sets it, it holds the
        /// enum's default value.
        /// </summary>
        public MB_RESULT mb_Result;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public MessageBoxControl()
        {
            // Only loads the markup, so each button group keeps whatever visibility the markup
            // declares.
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MessageBoxControl(string titleStr, string msgText, MB_MODE mode = MB_MODE.OKCancel, 
            MB_ICON icon = MB_ICON.Information, string iconLocation = null, 
            MB_POSITION pos = MB_POSITION.CenterInScreen, bool modal = true)
        {
            InitializeComponent();
            // Title sets the window's own caption, while TitleName is the text element drawn
            // inside the layout, so both are set to the same string.
            Title = titleStr;
            TitleName.Text = titleStr;
            msgInfo.Text = msgText;

            // Exactly one of the four button panels is made Visible. The others are Hidden rather
            // than Collapsed, so they still take up layout space. A mode that matches none of the
            // four branches leaves the visibilities as the markup set them.
            if (mode == MB_MODE.OKCancel)
            {
                OKCancel.Visibility = Visibility.Visible;
                YesNo.Visibility = Visibility.Hidden;
                YesNoCancel.Visibility = Visibility.Hidden;
                TryCancelContinue.Visibility = Visibility.Hidden;
            }
            else if (mode == MB_MODE.YesNo)
            {
                OKCancel.Visibility = Visibility.Hidden;
                YesNo.Visibility = Visibility.Visible;
                YesNoCancel.Visibility = Visibility.Hidden;
                TryCancelContinue.Visibility = Visibility.Hidden;
            }
            else if (mode == MB_MODE.YesNoCancel)
            {
                OKCancel.Visibility = Visibility.Hidden;
                YesNo.Visibility = Visibility.Hidden;
                YesNoCancel.Visibility = Visibility.Visible;
                TryCancelContinue.Visibility = Visibility.Hidden;
            }
            else if (mode == MB_MODE.TryCancelContinue)
            {
                OKCancel.Visibility = Visibility.Hidden;
                YesNo.Visibility = Visibility.Hidden;
                YesNoCancel.Visibility = Visibility.Hidden;
                TryCancelContinue.Visibility = Visibility.Visible;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Grid GetGrid()
        {
            // Hands out the named grid from the markup so outside code can reach the window's
            // layout.
            return this.grid;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clicking this button counts as Cancel, the same result Cancel_Click records.
            this.mb_Result = MB_RESULT.Cancel;
            this.Close();
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left mouse button to be down, which holds because this runs
            // from the left-button-down event.
            this.DragMove();
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FormColse()
        {
            // Closes without touching mb_Result, so the caller sees the value the field already
            // held.
            this.Close();
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // The result is stored before Close so it is already in place when ShowDialog returns
            // to the caller.
            this.mb_Result = MB_RESULT.OK;
            this.Close();
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.mb_Result = MB_RESULT.Cancel;
            this.Close();
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            this.mb_Result = MB_RESULT.Yes;
            this.Close();
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void No_Click(object sender, RoutedEventArgs e)
        {
            this.mb_Result = MB_RESULT.No;
            this.Close();
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Continue_Click(object sender, RoutedEventArgs e)
        {
            this.mb_Result = MB_RESULT.Continue;
            this.Close();
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TryAgain_Click(object sender, RoutedEventArgs e)
        {
            this.mb_Result = MB_RESULT.TryAgain;
            this.Close();
        }
    }
}
