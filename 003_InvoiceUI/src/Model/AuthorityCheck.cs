/*
 * Plain data holder: code, tax code, short machine number and timestamp.
 */
namespace InvoiceUI.Model
{
	internal class AuthorityCheck
	{
		public string code { get; set; }

		public string taxcode { get; set; }

		public short machineno { get; set; }

		public string timestamp { get; set; }
	}
}
