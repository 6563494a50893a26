namespace MyDesktop.Model
{
    /// <summary>
    /// An app of the desktop channel as the cache holds it: an APP_OBJ row placed in a category
    /// by ICON_POSITION.
    /// </summary>
    public class EmbeddedPlug
    {
        public int objId { get; set; }

        public string category { get; set; }

        public int type { get; set; }

        public string title { get; set; }

        public string objLink { get; set; }

        public string iconName { get; set; }

        public string parameters { get; set; }

        public int IsMax { get; set; }
    }
}
