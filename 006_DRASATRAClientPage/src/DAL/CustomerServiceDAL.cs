/*
 * Reads and replaces a user's rows in CustomerServiceInfo, each holding a qqAccount, a
 * BusinessType and a Name. GetCustomerService returns every row of the user, and
 * GetCustomerServiceGroupby returns one row per BusinessType. AddCustomerService deletes the
 * user's rows and inserts the given list in one batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 客服微博
    /// </summary>
    public class CustomerServiceDAL
    {
        /// <summary>
        /// 获取客服微博
        /// </summary>
        /// <returns></returns>
        public List<CustomerServiceInfo> GetCustomerService(string userid)
        {
            string sql = string.Format("select * from CustomerServiceInfo where UserId='{0}'", SqlValue(userid));
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            // The as cast gives null rather than throwing if ConverToModel's result is not a
            // List<CustomerServiceInfo>.
            return ReflectionClass<CustomerServiceInfo>.ConverToModel(dt) as List<CustomerServiceInfo>;
        }
        /// <summary>
        /// 获取客服微博归属类型
        /// </summary>
        /// <returns></returns>
        public List<CustomerServiceInfo> GetCustomerServiceGroupby(string userid)
        {
            // select * with group by BusinessType keeps one row per distinct type. The database
            // fills the other columns from one row of each group, so the Name and qqAccount
            // returned belong to one member of that group, not a chosen one.
            string sql = string.Format("select * from CustomerServiceInfo where UserId='{0}' group by BusinessType", SqlValue(userid));
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            return ReflectionClass<CustomerServiceInfo>.ConverToModel(dt) as List<CustomerServiceInfo>;
        }

        /// <summary>
        /// 插入客服微博信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="CustomerServiceList"></param>
        /// <returns></returns>
        public bool AddCustomerService(string userId, List<CustomerServiceInfo> CustomerServiceList)
        {
            List<string> listSql = new List<string>();
            string Deletesql = string.Format("Delete from  CustomerServiceInfo where UserId='{0}'", SqlValue(userId));
            listSql.Add(Deletesql);
            // CustomerServiceList must not be null; foreach over null throws before anything is
            // executed.
            foreach (var info in CustomerServiceList)
            {
                // All four values are quoted, including BusinessType, so each is stored as a text
                // literal.
                string sql = string.Format(@"INSERT INTO CustomerServiceInfo ( UserId ,qqAccount ,BusinessType ,Name ) 
                                               VALUES ('{0}','{1}','{2}','{3}')",
                    SqlValue(info.UserId), SqlValue(info.qqAccount), SqlValue(info.BusinessType), SqlValue(info.Name));
                listSql.Add(sql);
            }
            // The delete and inserts go to GetExecteQuery as one list, and any result of 1 or more
            // counts as success.
            var i = DBHelper.DataHelper.Instance.GetExecteQuery(listSql, "MicroTaxU");
            if (i >= 1)
            {
                return true;
            }
            else
                return false;
        }

        private static string SqlValue(object value)
        {
            // Turns null into an empty string and doubles single quotes so values stay inside
            // their quotes.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
