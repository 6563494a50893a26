/*
 * Reads and replaces rows of the app-store table. GetAppstore always asks for the one fixed row
 * with userId '0' and id 1, whatever user is signed in. AddAppstore deletes a user's rows and
 * inserts one row per item, handing all statements to the data helper in one call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;

namespace DRASATRA.Client.Page.DAL
{
   public class AppstoreCategoryDAL
    {
        /// <summary>
        /// 获取Appstore
        /// </summary>
        /// <returns></returns>
        public List<Appstore> GetAppstore()
        {
            string sql = string.Format("select * from Appstore where userId='0' and id=1");
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            // The as cast gives null rather than an exception if ConverToModel returns an IList
            // that is not a List<Appstore>.
            return ReflectionClass<Appstore>.ConverToModel(dt) as List<Appstore>;
        }
        /// <summary>
        /// 插入appstore 分类信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="AppstoreList"></param>
        /// <returns></returns>
        public bool AddAppstore(string userId, List<Appstore> AppstoreList)
        {
            List<string> listSql = new List<string>();
            string Deletesql = string.Format("Delete from  APPSTORE where UserId='{0}'", SqlValue(userId));
            listSql.Add(Deletesql);
            // AppstoreList must not be null: the foreach would throw before any statement is sent.
            foreach (var info in AppstoreList)
            {
                // Text fields are quoted and escaped. category, size, downloadCount, rate and
                // level go in unquoted through their ToString, and updateTime uses the fixed
                // yyyy-MM-dd HH:mm:ss format.
                string sql = string.Format(@"INSERT INTO APPSTORE (userId,id ,category,icon,name,discription,objLink,appLink,size,version,updateTime,downloadCount,rate,level ) 
                                   VALUES ('{0}',{1},{2},'{3}','{4}','{5}','{6}','{7}',{8},'{9}','{10}',{11},{12},{13})",
                    SqlValue(info.userId), info.id, info.category, SqlValue(info.icon), SqlValue(info.name), SqlValue(info.discription), SqlValue(info.objLink), SqlValue(info.appLink),info.size,
                    SqlValue(info.version),info.updateTime.ToString("yyyy-MM-dd HH:mm:ss"),info.downloadCount,info.rate,info.level
                    );
                listSql.Add(sql);
            }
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
            // Turns null into an empty string and doubles single quotes for the quoted literals
            // above.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
