// Stand-in for LinkerPlus.InnerTools, the outside licence checker the VAT window of TicketSelect
// calls. The licence service is not available, so the check always refuses.
namespace LinkerPlus
{
    public static class InnerTools
    {
        /// <summary>
        /// Whether this machine holds a valid licence: never, here.
        /// </summary>
        public static bool CheckLicense()
        {
            return false;
        }
    }
}
