/*
 * Service DTO for a user, and one row of the local USERS table: login name and password, the
 * company's tax code, short and full names, its service company and service id, email, phone, real
 * name and user type, plus two values taken from the tax disk at login.
 */
namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 用户 (service DTO; also the row of the local USERS table)
    /// </summary>
    public class User
    {
        public string id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string TaxCode { get; set; }
        public string CompanyShortName { get; set; }
        public string CompanyFullName { get; set; }
        public string ServiceCompany { get; set; }
        public int ServiceId { get; set; }
        public int IstaxCard { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string RealName { get; set; }
        public string UserType { get; set; }
        // 金税盘登录时盘上的旧税号和地区（Linker.LoginTax 填入）
        public string OldTaxCode { get; set; }
        public string CountyCode { get; set; }
    }
}
