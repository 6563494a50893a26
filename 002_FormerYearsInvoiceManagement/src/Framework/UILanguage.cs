// Accessor of the numbered string table used by the VAT window. The table is not part of the
// source: every lookup returns string.Empty.
namespace Alrovan.FormerYearsInvoiceManagement.Framework
{
    internal static class UILanguage
    {
        internal static string GetLanguageByID(int id)
        {
            return string.Empty;
        }
    }
}
