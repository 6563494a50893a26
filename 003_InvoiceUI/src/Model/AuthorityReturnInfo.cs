/*
 * Plain data holder: code, message, untyped data payload and time.
 */
namespace InvoiceUI.Model
{
	internal class AuthorityReturnInfo
	{
		public string code { get; set; }

		public string message { get; set; }

		public object data { get; set; }

		public string time { get; set; }
	}
}
