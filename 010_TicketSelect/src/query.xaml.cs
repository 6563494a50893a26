/*
 * Code-behind for a date-range query panel. On load, both date pickers show the current date and
 * time. The All checkbox turns the pickers on or off. Picking a start date that is later than the
 * end date shows a warning.
 */
using DRASATRA.Client.Plugin.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Threading;


namespace TicketSelect
{
    /// <summary>
    /// 发票查明细
    /// </summary>
    public partial class query : System.Windows.Controls.UserControl
    {

        private void Query_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 全部
        /// </summary>
        private void All_Click(object sender, RoutedEventArgs e)
        {
            // The cast to bool requires IsChecked to hold a value, unlike All_Click_1, which
            // compares with true.
            Date1.IsEnabled = !(bool)All.IsChecked;
            Date2.IsEnabled = !(bool)All.IsChecked;
        }


        private void SE_Loaded(object sender, RoutedEventArgs e)
        {
            Date1.SelectedDate = DateTime.Now;
            Date2.SelectedDate = DateTime.Now;
        }

        /// <summary>
        /// 日期事件
        /// </summary>  
        private void Date1_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both pickers must show text before the SelectedDate.Value reads below run, so an
            // empty picker skips the check.
            if (Date1.Text.Trim() != "" && Date2.Text.Trim() != "")
            {
                if (Date1.SelectedDate.Value > Date2.SelectedDate.Value)
                {

                    // For example, a start of the 10th and an end of the 5th shows this message,
                    // but the chosen date is kept, because return only ends the handler.
                    MessageBox.Show("开始日期不能大于截止日期");

                    return;
                }
            }
        }


        /// <summary>
        /// 全部——选中事件
        /// </summary>
        private void All_Click_1(object sender, RoutedEventArgs e)
        {
            // Comparing with true treats a null IsChecked as unchecked, so the pickers are enabled
            // again in that case.
            if (All.IsChecked == true)
            {
                Date1.IsEnabled = false;
                Date2.IsEnabled = false;
            }
            else
            {
                Date1.IsEnabled = true;
                Date2.IsEnabled = true;
            }
        }
    }
}
