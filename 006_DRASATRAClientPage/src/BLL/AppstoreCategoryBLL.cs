/*
 * Pass-through to AppstoreCategoryDAL: the read takes no user id, while saving a category list is
 * tied to a user.
 */
using System.Collections.Generic;
using DRASATRA.Client.Page.DAL; 
using DRASATRA.Client.Page.Model;
using DRASATRA.Common.Model;
using DRASATRA.Client.Page.Common;
namespace DRASATRA.Client.Page.BLL
{
    /// <summary>
    /// 提供对应用商店分类业务功能。  
    /// </summary>
 public   class AppstoreCategoryBLL
    {
       private AppstoreCategoryDAL AppstoreCategoryDAL = new AppstoreCategoryDAL();

       public List<Appstore> GetAppstore()
        {
            return AppstoreCategoryDAL.GetAppstore();
        }

       public bool AddAppstore(string userId, List<Appstore> AppstoreList)
       {
           return AppstoreCategoryDAL.AddAppstore(userId, AppstoreList);
       }
    }
}
