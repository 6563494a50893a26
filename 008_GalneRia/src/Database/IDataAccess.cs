/*
 * Defines the contract for a connection-bound data accessor. The caller opens it, may start a
 * transaction, runs commands of any CommandType with their values in a QueryParameterArray, then
 * closes or disposes it. Results come back as affected-row counts, a filled DataSet or DataTable,
 * a reader or a single scalar.
 */
using System;
using System.Data;

namespace GalneRia.Database
{
    /// <summary>
    /// 数据访问接口: the provider-neutral calls that BaseData makes on the object
    /// DataAccessFactory creates; BaseDataAccess implements it for every provider.
    /// </summary>
    public interface IDataAccess : IDisposable
    {
        string LastError { get; }
        DBProviderTypes DBProviderType { get; }
        bool IsClosed { get; }

        void Open();
        void Close();
        IDbTransaction BeginTransaction();

        int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterArray commandParameters);
        /// <summary>
        /// This overload takes no CommandType, so the command kind is left to the implementation.
        /// </summary>
        int ExecuteNonQuery(string commandText, QueryParameterArray commandParameters);
        int ExecuteDataSet(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataSet ds, string tableName);
        DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters);
        IDataReader ExecuteReader(CommandBehavior behavior, CommandType commandType, string commandText, QueryParameterArray commandParameters);
        object ExecuteScalar(CommandType commandType, string commandText, QueryParameterArray commandParameters);
    }
}
