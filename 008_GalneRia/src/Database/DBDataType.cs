namespace GalneRia.Database
{
    /// <summary>
    /// 数据库数据类型 of a QueryParameter. String is the default (0), so a parameter added with
    /// only a name and a value is bound with its type taken from the value; None (set by
    /// QueryParameter.Reset) is left unbound by the providers.
    /// </summary>
    public enum DBDataType
    {
        String,
        None,
        Binary,
        DateTime,
        Decimal,
        Float,
        Int,
        Text,
        Bool
    }
}
