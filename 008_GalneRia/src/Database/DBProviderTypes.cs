namespace GalneRia.Database
{
    /// <summary>
    /// 数据提供程序类型; the configuration names one of these members by its exact name
    /// (DataAccessFactory.GetDBProviderType).
    /// </summary>
    public enum DBProviderTypes
    {
        SqlProvider,
        OleDBProvider,
        OracleProvider,
        OdbcProvider,
        MySqlProvider,
        SqliteProvider,
        XmlDataProvider
    }
}
