/*
 * ShowQQDialog looks up a contact by qqAccount and shows its Name as the dialog title.
 */
namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 客服（表 CustomerServiceInfo）
    /// </summary>
    public class CustomerServiceInfo
    {
        public string UserId { get; set; }
        public string qqAccount { get; set; }
        public string BusinessType { get; set; }
        public string Name { get; set; }
    }
}
