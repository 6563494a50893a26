namespace GalneRia
{
    // Accessors of the obfuscator's numbered string tables. The tables are not part of the
    // source, so every id gives string.Empty; nothing is decoded here.

    /// <summary>
    /// Numbered string table (not part of the source): every id gives string.Empty.
    /// </summary>
    internal static class EncryptedStrings
    {
        internal static string Get(int id)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Numbered string resources (not part of the source): every id gives string.Empty.
    /// </summary>
    internal static class StringResources
    {
        internal static string GetString(int id)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Protected key strings (the table is not part of the source): every key gives string.Empty.
    /// </summary>
    internal static class ProtectionTool
    {
        internal const int KEY_DEFAULT_STRING_1 = 1;

        internal static string DecryptKey(int key)
        {
            return string.Empty;
        }
    }
}
