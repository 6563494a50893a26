namespace HomeControl
{
    /// <summary>
    /// One page of the ad carousel: type 0 the welcome page, 1 an image or web page at url;
    /// keepTime in seconds; link opened on a click unless jumpObjId names an app or channel.
    /// </summary>
    public class PageAdPlugin
    {
        public int id { get; set; }

        public int type { get; set; }

        public string url { get; set; }

        public string description { get; set; }

        public int keepTime { get; set; }

        public string link { get; set; }

        public int jumpObjId { get; set; }
    }
}
