/*
 * Business-layer facade over DesktopCategoryDAL for desktop categories, embedded plug-ins and
 * per-user application objects. Each method forwards its arguments unchanged to the DAL method of
 * the same name and returns that method's result, with no validation, caching or error handling
 * added.
 */
using System.Collections.Generic;
using MyDesktop.DAL;
using TemplatePlugin.Model;
using MyDesktop.Model;
namespace MyDesktop.BLL
{
    public class DesktopCategoryBLL
    {
        /// <summary>
        /// Despite its name, this field holds the data-access object that every method below
        /// delegates to; each DesktopCategoryBLL creates its own instance.
        /// </summary>
        private DesktopCategoryDAL desktopCategoryBLL = new DesktopCategoryDAL();
        /// <summary>
        /// 获取桌面小工具信息
        /// </summary>
        /// <param name="channelId">渠道ID</param>
        /// <param name="UserId">用户ID</param>
        /// <returns></returns>
        public List<DesktopCategory> GetDesktopCategory(int channelId, string UserId)
        {
            return desktopCategoryBLL.GetDesktopCategory(channelId, UserId);
        }

        /// <summary>
        /// 获取内置应用插件对象
        /// </summary>
        /// <param name="channelId">渠道ID</param>
        /// <returns></returns>
        public List<EmbeddedPlug> GetEmbeddedPlug(int channelId)
        {
            return desktopCategoryBLL.GetEmbeddedPlug(channelId);
        }

        /// <summary>
        /// 获取服务展示项列表【按分类】
        /// </summary>
        /// <returns></returns>
        public List<EmbeddedPlug> GetAppObjByUid(string userId, int channelId, int categoryID)
        {
            // This overload narrows the listing to one category; the two-argument overload below
            // does not pass a category.
            return desktopCategoryBLL.GetAppObjByUid(userId, channelId, categoryID);
        }

        /// <summary>
        /// 获取服务展示项列表
        /// </summary>
        /// <returns></returns>
        public List<EmbeddedPlug> GetAppObjByUid(string userId, int channelId)
        {
            return desktopCategoryBLL.GetAppObjByUid(userId, channelId);
        }

        /// <summary>
        /// Adds a service id to the user, channel and category filters.
        /// </summary>
        public List<EmbeddedPlug> GetAppObjByUidAndserviceId(string userId, int channelId, int categoryID, int serviceId)
        {
            return desktopCategoryBLL.GetAppObjByUidAndserviceId(userId, channelId, categoryID, serviceId);
        }

        /// <summary>
        /// 更新应用对象
        /// </summary>
        /// <param name="objLink"></param>
        /// <param name="userId"></param>
        /// <param name="objid"></param>
        /// <returns></returns>
        public bool updateAppOBj(string objLink, string userId, string objid)
        {
            // The DAL's boolean is returned as is; AddControl treats false as failure and keeps
            // its window open.
            return desktopCategoryBLL.updateAppOBj(objLink, userId, objid);
        }

        /// <summary>
        /// Unlike the other lookups, this one returns AppObj records and takes no channel id.
        /// </summary>
        public List<AppObj> GetAppObjByUidAndObjid(string userId, int objid)
        {
            return desktopCategoryBLL.GetAppObjByUidAndObjid(userId, objid);
        }
    }
}
