namespace DRASATRA.Client.Page.Common
{
    /// <summary>
    /// 将DataTable 装换成 model：同 008 的 GalneRia.Common.Reflection&lt;T&gt;（012 的 ReflectionClass 亦然），这里只是它在本命名空间下的名字。
    /// </summary>
    public class ReflectionClass<T> : GalneRia.Common.Reflection<T> where T : new()
    {
    }
}
