/*
 * Stores and reads a user's instant messages in INSTANT_MSG. AddInstanrMsgInfoList replaces all of
 * a user's messages with the given list in one ExecuteSqlTran call, using SQLite parameters. The
 * reads and updates build SQL text instead, with user ids escaped by SqlValue. The two reads
 * return all of a user's messages, or only unread ones with the newest first. The two updates set
 * isRead to 1 for one message or for all of the user's messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using DRASATRA.Client.Page.Common;
using DRASATRA.Client.Page.Model;
using DRASATRA.Common.Model;

namespace DRASATRA.Client.Page.DAL
{
    /// <summary>
    /// 即时信息DAL
    /// </summary>
    public class InstantMsgDal
    {
        /// <summary>
        /// 插入即时信息
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="InstanrMsgInfoList"></param>
        /// <returns></returns>
        public bool AddInstanrMsgInfoList(string userid, List<InstanrMsgInfo> InstanrMsgInfoList)
        {
            // The dictionary is keyed by the SQL text, so every statement needs a distinct string;
            // the number in the comment at the end of each statement makes each key unique.
            Dictionary<string, SQLiteParameter[]> listSql = new Dictionary<string, SQLiteParameter[]>();
            // i numbers the statements from 1 and also suffixes each parameter name. For two
            // messages, the delete uses @userid1, the first insert @id2 to @richFileName2, and the
            // second @id3 to @richFileName3.
            int i = 0;
            SQLiteParameter[] ps1 = { new SQLiteParameter(string.Format("@userid{0}", i + 1), userid) };
            string Deletesql = string.Format("Delete from  INSTANT_MSG where UserId=? /*{0}*/", i + 1);
            listSql.Add(Deletesql, ps1);
            i++;
            // InstanrMsgInfoList must not be null, since Count is read before anything is
            // executed. j indexes the list while i keeps counting past the delete, so message j
            // gets statement number j + 2.
            for (var j = 0; j < InstanrMsgInfoList.Count; j++)
            {
                // Nine columns, nine ? placeholders and nine parameters in the array below, in
                // matching order.
                string sql = string.Format(@"INSERT INTO INSTANT_MSG ( id ,UserId ,msgType ,sender ,sendTime ,isRead ,content,size,richFileName ) VALUES (?,?,?,?,?,?,?,?,?)/*{0}*/", i + 1);
                SQLiteParameter[] ps = { new SQLiteParameter(string.Format("@id{0}", i + 1), InstanrMsgInfoList[j].id), 
                                       new SQLiteParameter(string.Format("@UserId{0}", i + 1), InstanrMsgInfoList[j].UserId), 
                                       new SQLiteParameter(string.Format("@msgType{0}", i + 1),  InstanrMsgInfoList[j].msgType),
                                       new SQLiteParameter(string.Format("@sender{0}", i + 1), InstanrMsgInfoList[j].sender),                                   
                                       new SQLiteParameter(string.Format("@sendTime{0}", i + 1), InstanrMsgInfoList[j].sendTime.ToString("yyyy-MM-dd HH:mm:ss") ),
                                       new SQLiteParameter(string.Format("@isRead{0}", i + 1), InstanrMsgInfoList[j].isRead ),
                                       new SQLiteParameter(string.Format("@content{0}", i + 1), InstanrMsgInfoList[j].content ),
                                       new SQLiteParameter(string.Format("@messageType{0}", i + 1), InstanrMsgInfoList[j].size ),
                                       new SQLiteParameter(string.Format("@richFileName{0}", i + 1),InstanrMsgInfoList[j].richFileName)
                                   };
                // Add throws on a duplicate key, which the rising number in the SQL comment
                // prevents.
                listSql.Add(sql, ps);
                i++;
            }
            DBHelper.DataHelper.Instance.ExecuteSqlTran(listSql, "MicroTaxU");
            return true;
        }
        /// <summary>
        /// 根据userid查询即时信息
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public List<InstantMsg> GetInstantMsgListByUid(string uid)
        {
            // Rows are read back as InstantMsg, a different type from the InstanrMsgInfo written
            // by the insert.
            string sql = string.Format("select * from INSTANT_MSG where userId='{0}'",SqlValue(uid));
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            var usermInfoList = ReflectionClass<InstantMsg>.ConverToModel(dt);
            // The as cast gives null rather than throwing if ConverToModel returns another IList
            // type.
            return usermInfoList as List<InstantMsg>;
        }
        /// <summary>
        /// 获取未读消息
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public List<InstantMsg> GetInstantMsgListNoRead(string uid)
        {
            // isRead=0 selects unread rows. Sorting sendTime DESC puts the newest first even
            // though the insert stores it as text: in yyyy-MM-dd HH:mm:ss every field is
            // zero-padded and ordered from year down to second, so text order matches time order.
            string sql = string.Format("select * from INSTANT_MSG where userId='{0}' and isRead=0 order by sendTime DESC", SqlValue(uid));
            DataTable dt = DBHelper.DataHelper.Instance.GetDataTable(sql, "MicroTaxU");
            var usermInfoList = ReflectionClass<InstantMsg>.ConverToModel(dt);
            return usermInfoList as List<InstantMsg>;
        }
        /// <summary>
        /// 更新信息未读取状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool UpdateInstantMsgIsRead(string userId, int id)
        {
            // Marks one message as read; id is an int, so it goes in unquoted, and Update's bool
            // is returned unchanged.
            string sql = string.Format(@"update INSTANT_MSG set isRead = 1 where userId ='{0}' and id={1}",SqlValue(userId),id);
            var i = DBHelper.DataHelper.Instance.Update(sql, "MicroTaxU");
            return i;
        }
        /// <summary>
        /// 更新userid下所有信息已读状态
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool UpdateInstantMsgIsRead(string userId)
        {
            // Marks every message of the user as read in one UPDATE, with no id filter.
            string sql = string.Format(@"update INSTANT_MSG set isRead = 1 where userId ='{0}'", SqlValue(userId));
            var i = DBHelper.DataHelper.Instance.Update(sql, "MicroTaxU");
            return i;
        }

        private static string SqlValue(object value)
        {
            // Turns null into an empty string and doubles single quotes for the quoted user id
            // literals above.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
