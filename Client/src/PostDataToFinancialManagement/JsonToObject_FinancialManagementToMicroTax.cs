namespace PostDataToFinancialManagement
{
    /// <summary>
    /// The servlet's answer: {"CS":{"JGBZ":"1","JGXX":"..."}}; JGBZ "1" means success and JGXX is
    /// the text the page is opened with.
    /// </summary>
    public class JsonToObject_FinancialManagementToMicroTax
    {
        public CS_FinancialManagementToMicroTax CS { get; set; }
    }

    public class CS_FinancialManagementToMicroTax
    {
        public string JGBZ { get; set; }

        public string JGXX { get; set; }
    }
}
