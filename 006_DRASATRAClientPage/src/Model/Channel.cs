/*
 * One cached channel row: MainWindow builds a tab only when isVisible is true, treats id 1 as the
 * desktop channel, and opens a web page when targetURL is non-empty.
 */
namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 频道缓存（表 Channel）
    /// </summary>
    public class Channel
    {
        public int id { get; set; }
        public string userId { get; set; }
        public string iconName { get; set; }
        public int isMax { get; set; }
        public string title { get; set; }
        public bool isVisible { get; set; }
        public int sequence { get; set; }
        public int sidebarMode { get; set; }
        public string targetURL { get; set; }
        public string parameters { get; set; }
        public bool isNewest { get; set; }
    }
}
