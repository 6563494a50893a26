namespace Locale
{
    /// <summary>
    /// Named resource strings (messages, URL and query formats of 004's licence query). The
    /// resource table is not part of the source: every key gives string.Empty.
    /// </summary>
    public class Strings
    {
        private static readonly Strings instance = new Strings();

        public static Strings Instance
        {
            get { return instance; }
        }

        public string GetString(string key)
        {
            return string.Empty;
        }
    }
}
