/*
 * Passes one user's short-message reads and read-flag updates through to a single data-access
 * object held per instance; the two update overloads differ only in whether a message id is passed
 * along.
 */
using System.Collections.Generic;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;

namespace LoginInformation.BLL
{
    /// <summary>
    /// 短消息（006 的 INSTANT_MSG 缓存）
    /// </summary>
    public class InstantMsgBLL
    {
        private InstantMsgDal instantMsgDal = new InstantMsgDal();

        public List<InstantMsg> GetInstantMsg(string userId)
        {
            return instantMsgDal.GetInstantMsgListByUid(userId);
        }

        public bool UpdateInstantMsgIsRead(string userId)
        {
            return instantMsgDal.UpdateInstantMsgIsRead(userId);
        }

        public bool UpdateInstantMsgIsRead(string userId, int id)
        {
            return instantMsgDal.UpdateInstantMsgIsRead(userId, id);
        }
    }
}
