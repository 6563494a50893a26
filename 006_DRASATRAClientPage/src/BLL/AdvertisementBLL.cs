/*
 * Turns advertisements received from the server into locally stored AdvertisementInfo records for
 * one user. UpdateAdvertisement compares each incoming ad with the records already stored for that
 * user, makes sure picture ads have a local image file through LoadPicture, and hands the whole
 * rebuilt list to the data layer in one AddAdvertisementInfo call. LoadPicture downloads over FTP
 * or HTTP into Resource\IMAGE\AD under the application folder and returns only the file name,
 * which becomes the stored picture value. Failures are logged and reported as false rather than
 * thrown.
 */
using System;
using System.Linq;
using DRASATRA.Client.Page.DAL;
using DRASATRA.Client.Page.Model;
using System.Collections.Generic;
using DRASATRA.Client.Page.Common;
using DRASATRA.Common.Model;
namespace DRASATRA.Client.Page.BLL
{
    /// <summary>
    /// 提供对广告业务相关功能。  
    /// </summary>
    public class AdvertisementBLL
    {
        private AdvertisementDAl advertisementDAl = new AdvertisementDAl();

        /// <summary>
        /// Pass-through read filtered by ad type; the untyped overload below is private and is used
        /// only to fetch the earlier stored ads.
        /// </summary>
        public List<AdvertisementInfo> GetAdvertisement(string userid, int type)
        {
            return advertisementDAl.GetAdvertisement(userid, type);
        }

        private List<AdvertisementInfo> GetAdvertisement(string userid)
        {
         return   advertisementDAl.GetAdvertisement(userid);
        }

        private bool AddAdvertisementInfo(string userId, List<AdvertisementInfo> AdvertisementInfoList)
        {
            return advertisementDAl.AddAdvertisementInfo(userId, AdvertisementInfoList);
        }

        /// <summary>
        /// 更新广告 从公告服务端置顶框和滚动框两个业务取得的广告列表
        /// </summary>
        /// <param name="lstAdvertisement"></param>
        /// <returns></returns>
        public bool UpdateAdvertisement(string userId, List<Advertisement> lstAdvertisement)
        {
            bool result = true;
            try
            {
                List<AdvertisementInfo> advinfolist = new List<AdvertisementInfo>();
                // Earlier stored records for this user, used to decide whether a picture has to be
                // fetched again.
                List<AdvertisementInfo> advBefore = GetAdvertisement(userId);
                if (lstAdvertisement != null && lstAdvertisement.Count > 0)
                {
                    foreach (Advertisement item in lstAdvertisement)
                    {
                        // Only type 2 ads get local picture handling; every other type is copied
                        // further down with its picture value unchanged.
                        if (item.Type == 2)
                        {
                            if (advBefore != null && advBefore.Count > 0)
                            {
                                // Matches by id; when several stored records share the id, only
                                // the first is compared.
                                List<AdvertisementInfo> adv = advBefore.Where(o => o.id == item.Id).ToList();
                                if (adv != null && adv.Count > 0)
                                {
                                    // A changed Text is treated as a changed ad, so its picture is
                                    // fetched again; an equal Text keeps the earlier stored local
                                    // file name in the else branch.
                                    if (item.Text != adv[0].text)
                                    {
                                        //重新下载图片
                                        string Localfile = LoadPicture(item.Picture);
                                        // When the download fails LoadPicture returns an empty
                                        // string and the ad is left out of the saved list
                                        // entirely.
                                        if (!string.IsNullOrEmpty(Localfile))
                                        {
                                            item.Picture = Localfile;
                                            advinfolist.Add(new AdvertisementInfo
                                            {
                                                UserId = userId,
                                                id = item.Id,
                                                description = item.Description,
                                                link = item.Link,
                                                text = item.Text,
                                                picture = item.Picture,
                                                type = int.Parse(item.Type.ToString()),
                                                updateTime = item.UpdateTime,
                                                position = item.Position
                                            });
                                        }
                                    }
                                    else
                                    {
                                        // Reuses the stored picture value, which is the local file
                                        // name saved by an earlier update.
                                        item.Picture = adv[0].picture;
                                        advinfolist.Add(new AdvertisementInfo
                                        {
                                            UserId = userId,
                                            id = item.Id,
                                            description = item.Description,
                                            link = item.Link,
                                            text = item.Text,
                                            picture = item.Picture,
                                            type = int.Parse(item.Type.ToString()),
                                            updateTime = item.UpdateTime,
                                            position = item.Position
                                        });
                                    }
                                }
                                else
                                {
                                    // Ad id not stored before: its picture is fetched as for a new
                                    // ad.
                                    string Localfile = LoadPicture(item.Picture);
                                    if (!string.IsNullOrEmpty(Localfile))
                                    {
                                        item.Picture = Localfile;
                                        advinfolist.Add(new AdvertisementInfo
                                        {
                                            UserId = userId,
                                            id = item.Id,
                                            description = item.Description,
                                            link = item.Link,
                                            text = item.Text,
                                            picture = item.Picture,
                                            type = int.Parse(item.Type.ToString()),
                                            updateTime = item.UpdateTime,
                                            position = item.Position
                                        });
                                    }
                                }
                            }
                            else
                            {
                                // No stored ads for this user at all, so every picture ad is
                                // downloaded or found on disk.
                                string Localfile = LoadPicture(item.Picture);
                                if (!string.IsNullOrEmpty(Localfile))
                                {
                                    item.Picture = Localfile;
                                    advinfolist.Add(new AdvertisementInfo
                                    {
                                        UserId = userId,
                                        id = item.Id,
                                        description = item.Description,
                                        link = item.Link,
                                        text = item.Text,
                                        picture = item.Picture,
                                        type = int.Parse(item.Type.ToString()),
                                        updateTime = item.UpdateTime,
                                        position = item.Position
                                    });
                                }
                            }
                        }
                        else
                        {
                            // Non-picture ad: stored as received, with no download.
                            advinfolist.Add(new AdvertisementInfo
                            {
                                UserId = userId,
                                id = item.Id,
                                description = item.Description,
                                link = item.Link,
                                text = item.Text,
                                picture = item.Picture,
                                type = int.Parse(item.Type.ToString()),
                                updateTime = item.UpdateTime,
                                position = item.Position
                            });
                        }
                    }
                }
                // Reached even for a null or empty input list, so the data layer then receives an
                // empty list.
                if (advinfolist != null)
                {

                    result = AddAdvertisementInfo(userId, advinfolist);
                }

            }
            catch (Exception ex)
            {
                // Any exception, including from a download helper or the data layer, is logged and
                // turned into false.
                LogHelper.ErrorLog(null, ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns the local file name, not the full path, or an empty string when picturePath is
        /// null, the download fails, or the path contains neither "ftp" nor "http".
        /// </summary>
        private string LoadPicture(string picturePath)
        {
            if (picturePath != null)
            {
                string fileUrl = picturePath;
                string fileName = fileUrl.Substring(fileUrl.LastIndexOf("/") + 1);
                string suffixName = fileUrl.Substring(fileUrl.LastIndexOf(".") + 1);
                string filePath = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\AD\" + fileName;
                // An existing file with the same name is reused without comparing it to the URL's
                // content.
                if (System.IO.File.Exists(filePath))//已经下载过不再重新下载
                {
                    return fileName;
                }

                string imgName = "";
                // Together with the next assignment this rebuilds the target path from the name
                // without extension plus suffixName; for "banner.png" it is again "banner.png".
                imgName = System.IO.Path.GetFileNameWithoutExtension(fileName);                
                //通过ftp下载图片文件 或者通过Http下载
                filePath = AppDomain.CurrentDomain.BaseDirectory + @"Resource\IMAGE\AD\" + imgName + "." + suffixName;
                // The protocol is chosen by substring: any path containing "ftp" goes to
                // FTPHelper, otherwise any containing "http" goes to DownloadHelper; both report
                // success with the string "1".
                if (picturePath.IndexOf("ftp") > -1)
                {
                    FTPHelper ftpHelper = new FTPHelper();
                    string str = ftpHelper.DownloadFile(fileUrl, filePath);
                    if (str == "1")
                        return imgName + "." + suffixName;
                    else
                        return "";
                }
                else if (picturePath.IndexOf("http") > -1)
                {
                    string str = DownloadHelper.HttpDownload(filePath, picturePath);
                    if (str == "1")
                        return imgName + "." + suffixName;
                    else
                        return "";
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }
    }
}
