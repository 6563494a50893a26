/*
 * Passes every call for APP_OBJ shortcut objects straight to one DesktopCategoryDAL with the same
 * arguments, and returns the DAL's result unchanged. There is no checking or caching here, so
 * null, missing or duplicate keys behave exactly as the DAL handles them.
 */
using System.Collections.Generic;
using TemplatePlugin.DAL;
using TemplatePlugin.Model;

namespace TemplatePlugin.BLL
{
    /// <summary>
    /// APP_OBJ 快捷方式对象的业务类，直接调用 DesktopCategoryDAL
    /// </summary>
    public class DesktopCategoryBLL
    {
        private DesktopCategoryDAL desktopCategoryDAL = new DesktopCategoryDAL();

        /// <summary>
        /// The bool is whatever DesktopCategoryDAL.updateAppOBj reports for the given link, user
        /// and object id.
        /// </summary>
        public bool updateAppOBj(string objLink, string userId, string objid)
        {
            return desktopCategoryDAL.updateAppOBj(objLink, userId, objid);
        }
        public List<AppObj> GetAppObjList(string userid)
        {
            return desktopCategoryDAL.GetAppObjList(userid);
        }
        public bool UpdateAppObjLevel(string userid, int objId)
        {
            return desktopCategoryDAL.UpdateAppObjLevel(userid, objId);
        }
        /// <summary>
        /// Lookup by user and channel. The next method looks up by user and object id, and both
        /// return the DAL's list as is.
        /// </summary>
        public List<AppObj> GetAppObjByUidservice(string userId, int channelId)
        {
            return desktopCategoryDAL.GetAppObjByUidservice(userId, channelId);
        }
        public List<AppObj> GetAppObjByUidAndObjid(string userId, int objId)
        {
            return desktopCategoryDAL.GetAppObjByUidAndObjid(userId, objId);
        }
        /// <summary>
        /// The stored local plug-in version can be set in two ways: by object link here, or by DLL
        /// file name below.
        /// </summary>
        public bool UpdateLocalPluginVersionByObjLink(string objLink, string localPluginVersion)
        {
            return desktopCategoryDAL.UpdateLocalPluginVersionByObjLink(objLink, localPluginVersion);
        }
        public bool UpdateLocalPluginVersionbyDllFileName(string dllFileName, string localPluginVersion)
        {
            return desktopCategoryDAL.UpdateLocalPluginVersionbyDllFileName(dllFileName, localPluginVersion);
        }
    }
}
