using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace MyDesktop
{
    /// <summary>
    /// Lists the categories that hold custom icons (Config\user\PlugInList.xml) in the window it
    /// is hosted in, with a button that closes that window.
    /// </summary>
    public class CustomCategories : UserControl
    {
        public CustomCategories(Window window)
        {
            ListBox categories = new ListBox();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + "Config\\user\\PlugInList.xml");
            foreach (string category in doc.SelectNodes("//PlugIn/Category").Cast<XmlNode>().Select(x => x.InnerText).Distinct())
            {
                categories.Items.Add(category);
            }
            Button close = new Button { Content = "关闭", Width = 70, Margin = new Thickness(0, 8, 0, 0) };
            close.Click += (sender, e) => window.Close();
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(close, Dock.Bottom);
            panel.Children.Add(close);
            panel.Children.Add(categories);
            Content = panel;
        }
    }
}
