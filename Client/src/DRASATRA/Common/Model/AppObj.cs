/*
 * Service-side app object that pairs an object id with its commodity key.
 */
namespace DRASATRA.Common.Model
{
    /// <summary>
    /// 服务端应用对象
    /// </summary>
    public class AppObj
    {
        public int ObjId { get; set; }
        public int FK_Commodity { get; set; }
    }
}
