/*
 * Rebuilds one user's stored channel list from channels and icon positions received from the
 * server. For each channel UpdateChannel compares the incoming icon positions with those already
 * stored through IconPositionBLL to set or keep that channel's hint log, makes sure the channel
 * icon exists under Resource\ICONS\Channel by downloading it from the address in the
 * AppDownloadAddress system parameter, and maps the channel to a local record. Hint logs and
 * channels are each saved in one call after the loop. IsInsideFolder limits which local paths a
 * download may write to.
 */
using System;
using System.Linq;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using System.Collections.Generic;
using DRASATRA.Common.Model;
using DRASATRA.Client.Page.Common;
using IconPositionINI = TemplatePlugin.Model.IconPosition;
namespace DRASATRA.Client.Page.BLL
{
    using Channel = DRASATRA.Client.Page.Model.Channel;
    /// <summary>
    /// 提供对频道业务功能。  
    /// </summary>
    public class ChannelBLL
    {
        private IconPositionBLL iconPositionBLL = new IconPositionBLL();
        private AppHintLogBLL appHintLogBLL = new AppHintLogBLL();
        private ChannelDal channelDal = new ChannelDal();
        private SystemParametersBLL systemParametersBLL = new SystemParametersBLL();

        public List<Channel> GetChannel()
        {
            return channelDal.GetChannel();
        }
        public List<Channel> GetChannel(string userId)
        {
            return channelDal.GetChannel(userId);
        }

        private bool AddChannel(string userId, List<Channel> ChannelList)
        {
            return channelDal.AddChannel(userId, ChannelList);
        }

        public List<Channel> GetChannel(string userId, string chanlid)
        {
           return channelDal.GetChannel(userId, chanlid);
        }

        /// <summary>
        /// 更新频道列表
        /// </summary>
        /// <param name="lstChannel"></param>
        /// <returns></returns>
        public bool UpdateChannel(string userId, List<BusinessChannel> lstChannel,List<IconPosition> lstIconPosition)
        {
            bool result = true;
            try
            {
                List<Channel> channelInfolist = new List<Channel>();
                // Stored icon positions and hint logs are read once per update, before the loop,
                // and filtered per channel inside it.
                List<IconPositionINI> lstIconPositionIni = iconPositionBLL.GetIconPositionList(userId);
                List<AppHintLog>lstAppHintLog = appHintLogBLL.GetAppHintLog(userId);
                List<AppHintLog> addlstAppHintLog = new List<AppHintLog>();
                if (lstChannel != null && lstChannel.Count > 0)
                {
                    foreach (var item in lstChannel)
                    {
                        List<IconPosition> iconPositionlist = lstIconPosition.Where(o => o.ChannelId.Equals(item.Id)).ToList();
                        List<IconPositionINI> iconPositionIni = lstIconPositionIni.Where(o => o.ChannelId.Equals(item.Id)).ToList();
                        //根据频道图标位置表比较判断频道是否为最新
                        bool isNewest = false;
                        // Flag written to a hint log: 1 when the channel already had stored icon
                        // positions, 0 when none were stored, as for a channel seen for the first
                        // time.
                        int isNewFlag = 1;//1 新
                        if (iconPositionIni.Count == 0)
                        {
                            isNewFlag = 0;
                        }
                        // More incoming than stored positions means icons were added: 3 stored and
                        // 5 incoming gives a log with isNew 1, 0 stored and 2 incoming gives isNew
                        // 0. An existing log for the channel is updated in place, otherwise a new
                        // one is created.
                        if (iconPositionlist.Count > iconPositionIni.Count)
                        {
                            if (lstAppHintLog != null && lstAppHintLog.Count > 0)
                            {
                                List<AppHintLog> lstApp =  lstAppHintLog.Where(o => o.channelId.Equals(item.Id)).ToList();
                                if (lstApp != null && lstApp.Count > 0)
                                {
                                    lstApp[0].isNew = isNewFlag;
                                    addlstAppHintLog.Add(lstApp[0]);
                                }
                                else
                                {
                                    addlstAppHintLog.Add(new AppHintLog { userId  = userId, channelId = item.Id, isNew = isNewFlag });
                                }
                            }
                            else
                            {
                                addlstAppHintLog.Add(new AppHintLog { userId = userId, channelId = item.Id, isNew = isNewFlag });
                            }
                        }
                        else
                        {
                            // No added icons: an existing log is carried over unchanged, and a
                            // channel without one gets none.
                            if (lstAppHintLog != null && lstAppHintLog.Count > 0)
                            {
                                List<AppHintLog> lstApp = lstAppHintLog.Where(o => o.channelId.Equals(item.Id)).ToList();
                                if (lstApp != null && lstApp.Count > 0)
                                {
                                    addlstAppHintLog.Add(lstApp[0]);
                                }                                
                            }
                        }
                        string filePath = string.Empty;
                        // Reads the first value of the AppDownloadAddress parameter on every
                        // iteration; an empty parameter list throws, which the catch turns into
                        // false.
                        string appPath = this.systemParametersBLL.GetSystemParameters("AppDownloadAddress")[0].Value;
                        filePath = appPath + @"/Resource/Pictures/channelicon/"+item.IconName;
                        string iconFolder = AppDomain.CurrentDomain.BaseDirectory + @"Resource\ICONS\Channel\";
                        string path = iconFolder + item.IconName;
                        // Downloads only when the icon is missing locally and the local path
                        // resolves inside the channel icon folder; an IconName such as "..\x.png"
                        // resolves outside and is skipped.
                        if (IsInsideFolder(iconFolder, path) && !System.IO.File.Exists(path))
                        {
                            LoadPicture(filePath, path);
                        }

                        // isNewest is false for every record; the newness decided above is kept
                        // only in the hint logs.
                        channelInfolist.Add(new Channel
                        {
                            id = item.Id,
                            userId = userId,
                            iconName = item.IconName,
                            isMax = item.IsMax,
                            title = item.Title,
                            isVisible = item.IsVisible,
                            sequence = item.Sequence,
                            sidebarMode = item.SidebarMode,
                            targetURL = item.TargetURL,
                            parameters = item.Parameters,
                            isNewest = isNewest
                            
                        });
                    }  
                    // Only reached for a non-empty input list, so null or empty input writes
                    // nothing and returns true; the hint log save result is ignored and only
                    // AddChannel decides the return value.
                    appHintLogBLL.AddAppHintLog(userId, addlstAppHintLog);
                    result = AddChannel(userId, channelInfolist);
                }
            }
            catch (Exception ex)
            {
                LogHelper.ErrorLog(null, ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Resolves both paths to full form and requires the path to start with the folder plus a
        /// trailing separator, case-insensitively, so a sibling such as ChannelX or the folder
        /// itself does not count; a path GetFullPath rejects gives false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            try
            {
                string fullFolder = System.IO.Path.GetFullPath(folder);
                if (!fullFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    fullFolder += System.IO.Path.DirectorySeparatorChar;
                }
                string fullPath = System.IO.Path.GetFullPath(path);
                return fullPath.Length > fullFolder.Length
                    && fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 重新下载图片
        /// </summary>
        /// <param name="picturePath"></param>
        /// <param name="localFile"></param>
        /// <returns></returns>
        private string LoadPicture(string picturePath,string localFile)
        {
            string filePath = picturePath;
            string filename = "";
            // Split always yields at least one element, so filename is the text after the last
            // '/', or the whole string when there is none.
            string[] names = filePath.Split('/');
            if (names.Length > 0)
            {
                filename = names[names.Length - 1];
            }
            // Same substring choice as the advertisement download: "ftp" first, then "http", with
            // "1" as the success code; the caller ignores the returned name.
            if (picturePath.IndexOf("ftp") > -1)
            {
                FTPHelper ftpHelper = new FTPHelper();
                string strResult = ftpHelper.DownloadFile(filePath, localFile);
                if (strResult == "1")
                    return filename;
                else
                    return "";
            }
            else if (picturePath.IndexOf("http") > -1)
            {
               string strResult= DownloadHelper.HttpDownload(localFile, picturePath);
               if (strResult == "1")
                   return filename;
               else
                   return "";
            }
            else
            {
                return "";
            }
        }
    }
}
