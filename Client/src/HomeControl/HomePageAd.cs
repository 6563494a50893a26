using System.Collections.Generic;
using System.Windows;

namespace HomeControl
{
    /// <summary>
    /// The desktop's ad carousel: the pages in order (page 0 is the welcome page) and the one
    /// shown now.
    /// </summary>
    public class HomePageAd
    {
        public List<UIElement> homePageAdList = new List<UIElement>();

        public int curPageIndex;

        /// <summary>Shows page index and hides the others.</summary>
        public void ShowPageAd(int index)
        {
            curPageIndex = index;
            for (int i = 0; i < homePageAdList.Count; i++)
            {
                homePageAdList[i].Visibility = i == index ? Visibility.Visible : Visibility.Hidden;
            }
        }
    }
}
