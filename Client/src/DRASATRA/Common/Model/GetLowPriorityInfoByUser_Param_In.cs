namespace DRASATRA.Common.Model
{
    /// <summary>
    /// GetLowPriorityInfoByUser_New 的参数
    /// </summary>
    public class GetLowPriorityInfoByUser_Param_In
    {
    }
}
