/*
 * Builds the plug-in page as a tab strip with an About button above it. Each tab's Tag holds a
 * factory for its window. On a selection change, ShowTab runs that factory once, clears the Tag
 * and keeps the built content for later visits. The constructor first stores the login user name
 * on StartForm, before any tab is built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TicketSelect.Window;

namespace TicketSelect
{
    /// <summary>
    /// 插件主页: one tab per statistics or query window; a window is built when its tab is first
    /// opened.
    /// </summary>
    public class MainWindow : UserControl
    {
        private readonly object[] param;
        private readonly TabControl tabs = new TabControl();

        /// <summary>
        /// param as the host passes it: [0] user info, [1] order, [2] host exe, [3] menu
        /// authority, [4] where the plug-in is shown.
        /// </summary>
        public MainWindow(object[] param)
        {
            this.param = param;
            // param must hold at least one element; param[0] is read as a string, and its UserName
            // value is stored on StartForm's static FormatLoginUser.
            FormerYearsInvoiceManagement.StartForm.FormatLoginUser = GalneRia.Common.StringUtility.GetSpecifiedValue(Convert.ToString(param[0]), "UserName");
            AddTab("时间统计", () => new TimeStatisticsWindows());
            AddTab("客户统计", () => new CustomerStatisticsWindows());
            AddTab("货运商品统计", () => new GoodsFreightWindows());
            AddTab("商品增值税统计", () => new GoodsVatWindows());
            AddTab("货运发票查询", () => new InvoiceFreightWindows());
            AddTab("机动车发票查询", () => new InvoiceVehicleWindows());
            AddTab("地区统计", () => new RegionalStatisticsWindows());
            AddTab("销售发票统计", () => new SalesInvoiceStatisticWindows());
            AddTab("增值税发票查询", () => new VatWindows());
            // SelectionChanged also bubbles up from lists inside tab content. That does no harm,
            // since ShowTab reads tabs.SelectedItem, whose factory is already gone.
            tabs.SelectionChanged += (s, e) => ShowTab(tabs.SelectedItem as TabItem);

            Button about = new Button { Content = "关于", Width = 60, Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Right };
            about.Click += (s, e) =>
            {
                BaseForm.MainWindow host = new BaseForm.MainWindow("关于");
                host.GetGrid().Children.Add(new About(host, 1));
                host.Width = 360;
                host.Height = 220;
                // The dialog is modal, so the click handler waits here until the About dialog
                // closes.
                host.ShowDialog();
            };
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(about, Dock.Top);
            panel.Children.Add(about);
            panel.Children.Add(tabs);
            Content = panel;
            // The index is set last, after the handler is attached, so a selection change here
            // goes through ShowTab.
            tabs.SelectedIndex = 0;
        }

        private void AddTab(string header, Func<UIElement> create)
        {
            tabs.Items.Add(new TabItem { Header = header, Tag = create });
        }

        private static void ShowTab(TabItem item)
        {
            Func<UIElement> create = item == null ? null : item.Tag as Func<UIElement>;
            if (create != null)
            {
                // Tag is cleared before the factory runs, so each window is built at most once.
                item.Tag = null;
                item.Content = create();
            }
        }
    }
}
