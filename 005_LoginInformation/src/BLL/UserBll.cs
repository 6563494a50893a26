/*
 * Reads, inserts and updates rows of the USERS table in the MicroTaxU database. Insert and update
 * share a private helper that binds the same nine parameters from a User object, so both SQL texts
 * must use exactly those parameter names. The lookup by id returns whatever list the reflection
 * helper builds from the matching rows.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using DRASATRA.Client.Page.Common;
using DRASATRA.Common.Model;

namespace LoginInformation.BLL
{
    /// <summary>
    /// 本地用户（MicroTaxU 的 USERS）
    /// </summary>
    public class UserBll
    {
        public List<User> GetUserById(string id)
        {
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable("select * from USERS where id=@id", "MicroTaxU",
                new SQLiteParameter("@id", id));
            return ReflectionClass<User>.ConverToModel(dt).ToList();
        }

        public bool AddUser(User user)
        {
            // Inserts a row with the caller's id; this method does not check whether that id is
            // already present.
            return Execute(@"insert into USERS (id, UserName, Password, TaxCode, CompanyShortName, CompanyFullName, ServiceCompany, ServiceId, IstaxCard)
                             values (@id, @UserName, @Password, @TaxCode, @CompanyShortName, @CompanyFullName, @ServiceCompany, @ServiceId, @IstaxCard)", user);
        }

        public bool UpdateUser(User user)
        {
            // Keys on id and rewrites every other listed column, so a null property on the User
            // overwrites the stored value.
            return Execute(@"update USERS set UserName=@UserName, Password=@Password, TaxCode=@TaxCode, CompanyShortName=@CompanyShortName,
                             CompanyFullName=@CompanyFullName, ServiceCompany=@ServiceCompany, ServiceId=@ServiceId, IstaxCard=@IstaxCard where id=@id", user);
        }

        /// <summary>
        /// Builds all nine parameters for either statement; adding a column means adding it here
        /// and to both SQL texts.
        /// </summary>
        private static bool Execute(string sql, User user)
        {
            SQLiteParameter[] ps = {
                new SQLiteParameter("@id", user.id), new SQLiteParameter("@UserName", user.UserName),
                new SQLiteParameter("@Password", user.Password), new SQLiteParameter("@TaxCode", user.TaxCode),
                new SQLiteParameter("@CompanyShortName", user.CompanyShortName), new SQLiteParameter("@CompanyFullName", user.CompanyFullName),
                new SQLiteParameter("@ServiceCompany", user.ServiceCompany), new SQLiteParameter("@ServiceId", user.ServiceId),
                new SQLiteParameter("@IstaxCard", user.IstaxCard) };
            return DBHelper.DataHelper.Instance.Update(sql, "MicroTaxU", ps);
        }
    }
}
