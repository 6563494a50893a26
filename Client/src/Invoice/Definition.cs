namespace Invoice
{
    /// <summary>
    /// Tax-number rules of the invoicing side.
    /// </summary>
    public class Definition
    {
        private static readonly Definition _instance = new Definition();

        public static Definition Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// True when the tax code is a business-licence number (the 18-character unified social
        /// credit code); the old 15-character tax code is then the taxpayer number.
        /// </summary>
        public bool IsBusinessNo(string taxCode)
        {
            return taxCode != null && taxCode.Length == 18;
        }
    }
}
