namespace GalneRia.Common.Framework
{
    /// <summary>
    /// Start-up hook called before the OSS client is used; its code is not part of the source
    /// and nothing in the library depends on it, so it does nothing.
    /// </summary>
    internal static class ConfigInit
    {
        internal static void StartInitialize()
        {
        }
    }
}
