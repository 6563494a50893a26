namespace GalneRia.Database.Entity
{
    /// <summary>
    /// 权利人(客户端)类型, read from the OwnerType setting by BaseData.GetOwnerType.
    /// </summary>
    public enum AppOwnerType
    {
        APP_NONE,
        APP_RS,
        APP_CS
    }
}
