namespace DRASATRA.Common.Model
{
    /// <summary>
    /// GetServiceWebsite_New 的参数
    /// </summary>
    public class GetServiceWebsite_Param_In
    {
    }
}
