/*
 * Thin pass-through to AppHintLogDAl for reading, saving and updating per-user hint log records,
 * optionally narrowed to one channel.
 */
using System.Collections.Generic;
using DRASATRA.Client.Page.DAL; 
using DRASATRA.Client.Page.Model;
namespace DRASATRA.Client.Page.BLL
{
    /// <summary>
    /// 提供对应用提示记录业务功能。  
    /// </summary>
    public class AppHintLogBLL
    {
        private AppHintLogDAl appHintLogDAl = new AppHintLogDAl();

        public List<AppHintLog> GetAppHintLog(string userId)
        {
            return appHintLogDAl.GetAppHintLog(userId);
        }
        public List<AppHintLog> GetAppHintLog(string userId,int channelId)
        {
            return appHintLogDAl.GetAppHintLog(userId,channelId);
        }

        /// <summary>
        /// ChannelBLL.UpdateChannel calls this once per update with the hint logs it rebuilt for
        /// every channel.
        /// </summary>
        public bool AddAppHintLog(string userId, List<AppHintLog> AppHintLogList)
        {
            return appHintLogDAl.AddAppHintLog(userId, AppHintLogList);
        }

        public bool updateAddAppHintLog(string userId, int channelId)
        {
            return appHintLogDAl.updateAddAppHintLog(userId, channelId);
        }
    }
}
