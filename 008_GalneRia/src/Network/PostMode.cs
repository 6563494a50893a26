namespace GalneRia.Network
{
    /// <summary>
    /// HttpManage的发送模式: Get sends no body; the others POST the added items with their content type.
    /// </summary>
    public enum PostMode
    {
        Get,
        MultiForm,
        Xml,
        KeyValuePair,
        Json
    }
}
