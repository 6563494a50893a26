namespace FormerYearsInvoiceManagement
{
    /// <summary>
    /// INI文件读写: bound to one INI file.
    /// </summary>
    internal class DealINI
    {
        private readonly string path;

        public DealINI(string iniPath)
        {
            path = iniPath;
        }
    }
}
