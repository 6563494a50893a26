namespace Invoice
{
    /// <summary>
    /// Tax-number rules of the invoicing side.
    /// </summary>
    public class Definition
    {
        private static readonly Definition _instance = new Definition();

        private const string CodeChars = "0123456789ABCDEFGHJKLMNPQRTUWXY";
        private static readonly int[] Weights = { 1, 3, 9, 27, 19, 26, 16, 17, 20, 29, 25, 13, 8, 24, 10, 30, 28 };

        public static Definition Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// True when the tax code is a business-licence number (the 18-character unified social
        /// credit code, GB 32100-2015, whose last character is its check character); the old
        /// 15-character tax code is then the taxpayer number.
        /// </summary>
        public bool IsBusinessNo(string taxCode)
        {
            if (string.IsNullOrEmpty(taxCode) || taxCode.Length != 18)
            {
                return false;
            }
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                int value = CodeChars.IndexOf(taxCode[i]);
                if (value < 0 || (i >= 2 && i < 8 && value > 9))
                {
                    return false;
                }
                sum += value * Weights[i];
            }
            int check = (31 - sum % 31) % 31;
            return taxCode[17] == CodeChars[check];
        }
    }
}
