using System.Windows.Controls;

namespace LoginInformation.Ctl
{
    /// <summary>
    /// A notice or message line of the login panel: the item's id, its type (the column title for
    /// a title line, "" for an item), the page it opens and, for short messages, the message.
    /// </summary>
    public class TextBlockCtl : TextBlock
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public string Url { get; set; }
        public DRASATRA.Client.Page.Model.InstantMsg InstantMsg { get; set; }
    }
}
