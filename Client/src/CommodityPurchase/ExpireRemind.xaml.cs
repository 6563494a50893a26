/*
 * A prompt control whose host window must be assigned to _win before either button is clicked,
 * because both handlers close it. The caller reads isPurchase after the window closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommodityPurchase
{
    /// <summary>
    /// 商品试用、到期提示：显示提示语，用户点“购买”（type 0）或“续费”（type 1）时 isPurchase 为 true，然后关闭所在窗口 _win
    /// </summary>
    public partial class ExpireRemind : UserControl
    {
        public Window _win;
        public bool isPurchase = false;

        public ExpireRemind(string message, int type)
        {
            InitializeComponent();
            txtMessage.Text = message;
            // Any type other than 1, not only 0, gets the 购买 caption.
            btnPurchase.Content = type == 1 ? "续费" : "购买";
        }

        private void btnPurchase_Click(object sender, RoutedEventArgs e)
        {
            isPurchase = true;
            _win.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            isPurchase = false;
            _win.Close();
        }
    }
}
