namespace DRASATRA.Common.Model
{
    /// <summary>
    /// GetHighPriorityInfoByUser_New 的参数
    /// </summary>
    public class GetHighPriorityInfoByUser_Param_In
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
