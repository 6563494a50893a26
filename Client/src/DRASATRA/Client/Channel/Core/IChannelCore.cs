using System.Windows.Controls;

namespace DRASATRA.Client.Channel.Core
{
    /// <summary>
    /// 频道: what the host window reads of a channel (007 MyDesktopPage, 011 WebPageTemplate).
    /// </summary>
    public interface IChannelCore
    {
        int id { get; set; }
        int sequence { get; set; }
        string title { get; set; }
        bool isVisible { get; set; }
        string icon { get; set; }
        bool needLogion { get; set; }
        bool isTemplate { get; set; }
        bool isMax { get; set; }
        UserControl appRegion { get; }
        UserControl GetChannelWindow(object[] param);
    }
}
