using System.Windows;
using System.Windows.Controls;

namespace TicketSelect.Window
{
    /// <summary>
    /// 水印文本框: the text it starts with is its watermark, and an emptied box shows the
    /// watermark again when it loses focus, so the callers read the watermark as "no filter".
    /// </summary>
    public class WaterMarkTextBox : TextBox
    {
        private string waterMark;

        public WaterMarkTextBox()
        {
            Loaded += (s, e) =>
            {
                if (waterMark == null)
                {
                    waterMark = Text;
                }
            };
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            if (waterMark != null && Text.Trim().Length == 0)
            {
                Text = waterMark;
            }
        }
    }
}
