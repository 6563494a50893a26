/*
 * Plain data holder with caller, key, text and signature strings.
 */
namespace InvoiceUI.Model
{
	internal class AuthorityMessage
	{
		public string caller { get; set; }

		public string key { get; set; }

		public string text { get; set; }

		public string signature { get; set; }
	}
}
