/*
 * Static entry point that builds a MessageBoxControl from the given arguments, shows it and
 * returns the button result the user chose.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace GalneRia.Common.Controls
{
    public class MessageBoxs
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MB_RESULT Show(string title, string message, MB_MODE mode = MB_MODE.OKCancel,
            MB_ICON icon = MB_ICON.Information, string iconLocation = null,
            MB_POSITION pos = MB_POSITION.CenterInScreen, bool modal = true)
        {
            MessageBoxControl window = new MessageBoxControl(title, message, mode, icon, iconLocation, pos, modal);
            // ShowDialog blocks until the window closes; only then is mb_Result read.
            window.ShowDialog();
            return window.mb_Result;
        }
    }
}
