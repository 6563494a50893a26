namespace DRASATRA.Common.Model
{
    /// <summary>
    /// GetAppStoreByUsername_New 的参数
    /// </summary>
    public class GetAppstoreInfo_Param_In
    {
    }
}
