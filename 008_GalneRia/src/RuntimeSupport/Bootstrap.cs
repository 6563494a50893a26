namespace RuntimeSupport
{
    /// <summary>
    /// Start-up hook of the obfuscator's runtime, called from constructors; its code is not part
    /// of the source and the program has no work of its own for it, so it does nothing.
    /// </summary>
    internal static class Bootstrap
    {
        internal static void Initialize()
        {
        }
    }
}
