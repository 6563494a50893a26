/*
 * Keeps one isNew flag per user and channel in the AppHintLog table. Both GetAppHintLog overloads
 * run a SELECT and turn the DataTable into AppHintLog objects through ReflectionClass.
 * AddAppHintLog replaces all of a user's rows with a new set, and updateAddAppHintLog sets the
 * flag to 0 for one channel. User ids pass through SqlValue before being quoted into the SQL;
 * channel ids are ints written in directly.
 */
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 运行推送APP红点提示
    /// </summary>
    public class AppHintLogDAl
    {     
        /// <summary>
        /// 获取红点提示
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public  List<AppHintLog> GetAppHintLog(string userId)
        {
            string sql = string.Format("select * from AppHintLog where userId='{0}'", SqlValue(userId));
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            // ToList copies the IList into a new List<AppHintLog>, whatever concrete list type
            // ConverToModel returns.
            IList<AppHintLog> userInfoList = ReflectionClass<AppHintLog>.ConverToModel(dt);

            return userInfoList.ToList();
        }
        
        /// <summary>
        /// 获取红点提示
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<AppHintLog> GetAppHintLog(string userId,int channelId)
        {
            // Same query as the overload above, narrowed to one channel; channelId is an int, so
            // it needs no quotes.
            string sql = string.Format("select * from AppHintLog where userId='{0}' and channelId={1}", SqlValue(userId),channelId);
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            IList<AppHintLog> userInfoList = ReflectionClass<AppHintLog>.ConverToModel(dt);

            return userInfoList.ToList();
        }
        /// <summary>
        /// 插入运行推送APP红点提示
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="AppHintLogList"></param>
        /// <returns></returns>
        public bool AddAppHintLog(string userId, List<AppHintLog> AppHintLogList)
        {
            List<string> listSql = new List<string>();
            string Deletesql = string.Format("Delete from  AppHintLog where userId='{0}'", SqlValue(userId));
            listSql.Add(Deletesql);
            // AppHintLogList must not be null: foreach over null throws before GetExecteQuery
            // runs, so the delete does not happen either.
            foreach (var info in AppHintLogList)
            {
                // Each row takes userId from its item; the userId parameter only decides which
                // rows the delete removes.
                string sql = string.Format(@"INSERT INTO AppHintLog ( userId ,channelId ,isNew ) VALUES ('{0}',{1},{2})",
                    SqlValue(info.userId), info.channelId, info.isNew);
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

        public bool updateAddAppHintLog(string userId, int channelId)
        {
           string updateSql =string.Format( @"update AppHintLog set isNew = 0  where userId='{0}' and channelId={1}",
                    SqlValue(userId), channelId);
          // Returns whatever bool Update reports for this single statement.
          return  DBHelper.DataHelper.Instance.Update(updateSql, "MicroTaxU");        
        }

        private static string SqlValue(object value)
        {
            // Turns null into an empty string and doubles single quotes so the value stays inside
            // its quoted literal.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
