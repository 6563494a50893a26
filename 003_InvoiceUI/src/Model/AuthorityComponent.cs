/*
 * Plain data holder with billing, component and timestamp strings.
 */
namespace InvoiceUI.Model
{
	internal class AuthorityComponent
	{
		public string billing { get; set; }

		public string component { get; set; }

		public string timestamp { get; set; }
	}
}
