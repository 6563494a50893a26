namespace MyDesktop.Model
{
    /// <summary>
    /// One icon of the desktop strip: an APP_OBJ item, a custom icon of PlugInList.xml
    /// (IsFormXML) or a special invoicing icon. PlugInType "1" program, "2" web page, "3" plug-in.
    /// </summary>
    public class PlugIn
    {
        public int ObjId { get; set; }

        public string Category { get; set; }

        public string PlugInType { get; set; }

        public string PlugInName { get; set; }

        public string PlugInAddress { get; set; }

        public string PlugInImage { get; set; }

        public string parameters { get; set; }

        public bool IsFormXML { get; set; }

        public int IsMax { get; set; }
    }
}
