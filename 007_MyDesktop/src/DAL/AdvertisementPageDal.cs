using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using DBHelper;
using MyDesktop.Common;

namespace MyDesktop.DAL
{
    /// <summary>
    /// Reads the ad pages of the desktop carousel from the AdvertisementPage table that 006's
    /// AdvertisementPageDAl fills.
    /// </summary>
    public class AdvertisementPageDal
    {
        public List<AdvertisementPageInfo> GetAdvertisementPage(string userId)
        {
            DataTable dt = DataHelper.Instance.GetDataTable("select * from AdvertisementPage where UserId = @userId order by sequence",
                "MicroTaxU", new SQLiteParameter("@userId", userId));
            return GalneRia.Common.Reflection<AdvertisementPageInfo>.ConverToModel(dt).ToList();
        }
    }
}
