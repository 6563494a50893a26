/*
 * Returns one user's icon positions by passing the user id to a data-access object created with
 * each instance; the alias names the plugin model type that comes back.
 */
using System.Collections.Generic;
using DRASATRA.Client.Page.DAL;
using IconPositionINI = TemplatePlugin.Model.IconPosition;

namespace DRASATRA.Client.Page.BLL
{
    /// <summary>
    /// 提供本地频道图标位置。
    /// </summary>
    public class IconPositionBLL
    {
        private IconPositionDAL iconPositionDAL = new IconPositionDAL();

        public List<IconPositionINI> GetIconPositionList(string userId)
        {
            return iconPositionDAL.GetIconPositionList(userId);
        }
    }
}
