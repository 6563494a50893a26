namespace DRASATRA.Toolkit
{
    /// <summary>
    /// The client's version (007 calls the same thing GlobalTax.GetSysVersion).
    /// </summary>
    public static class WsptSdkA
    {
        /// <summary>
        /// The version of this client (MicroTax); every caller passes "".
        /// </summary>
        public static string GetSysVersion(string path)
        {
            return typeof(WsptSdkA).Assembly.GetName().Version.ToString();
        }
    }
}
