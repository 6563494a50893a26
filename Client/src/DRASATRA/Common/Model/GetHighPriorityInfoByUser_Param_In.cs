namespace DRASATRA.Common.Model
{
    /// <summary>
    /// GetHighPriorityInfoByUser_New 的参数
    /// </summary>
    public class GetHighPriorityInfoByUser_Param_In
    {
    }
}
