/*
 * Defines an abstract data-access base that leaves connection creation, adapters, transactions and
 * the five core execute operations to provider-specific subclasses, and builds the rest on top of
 * them. Open, Close and Dispose act on the subclass's DBConnection inside a lock on a single
 * static object, so these calls are serialized across every instance in the process. The many
 * Execute overloads fill in defaults (CommandType.Text, null parameters, a new DataSet or
 * DataTable with the current culture as locale, a null table name, CommandBehavior.Default) and
 * forward to the matching abstract method. None of the overloads here opens or closes the
 * connection; that is left to Open, Close, Dispose and the subclass implementations.
 */
using System;
using System.Data;
using System.Xml;

namespace GalneRia.Database.Factory
{
    /// <summary>
    /// Subclasses must supply the connection, adapters, transactions, LastError and the five
    /// abstract Execute methods; every public convenience member below is written only in terms of
    /// those.
    /// </summary>
    public abstract class BaseDataAccess : IDataAccess, IDisposable
    {
        /// <summary>
        /// Abstract, so how an error message is captured and when it is reset is decided entirely
        /// by the subclass.
        /// </summary>
        public abstract string LastError { get; }
        /// <summary>
        /// Static, so one lock object is shared by all instances of all subclasses: Open, Close and
        /// Dispose on two objects with different connections still wait for each other. It is
        /// assigned in the static constructor, which runs before any instance member can take the
        /// lock.
        /// </summary>
        private static object _syncLock;

        #region Some properties are abstract
        //MySQL,kingbase8,达梦,SQLServer
        public abstract DBProviderTypes DBProviderType { get; }

        /// <summary>
        /// Read afresh on every use by Open, Close, IsClosed and Dispose, so those members act on
        /// whatever instance the subclass returns at the moment of each call.
        /// </summary>
        public abstract IDbConnection DBConnection { get; }
        #endregion

        //根据参数生成适配器
        public abstract IDataAdapter GetDataAdapter(string selectCommandText);
        /// <summary>
        /// Overload for a prepared command, letting the caller set up text, parameters and
        /// transaction on the command before the adapter is built.
        /// </summary>
        public abstract IDataAdapter GetDataAdapter(IDbCommand selectCommand);

        //开启事务
        public abstract IDbTransaction BeginTransaction();

        #region IDataAccess members


        /// <summary>
        /// Target of all three ExecuteNonQuery convenience overloads, which pass null for
        /// commandParameters when none is given, so implementations receive null rather than an
        /// empty array in that case.
        /// </summary>
        public abstract int ExecuteNonQuery(CommandType commandType, string commandText, QueryParameterArray commandParameters);
        /// <summary>
        /// Executes an SQL statement to fill a DataSet or DataTable.
        /// </summary>
        /// <param name="commandType">Execute a stored procedures,SQL statement,or a plain direct SQL string.</param>
        /// <param name="commandText">Defines what the command text will be.</param>
        /// <param name="commandParameters">A collection of QueryParameter objects used when using CommandType to ExecuteDirectSQLStatement.
        /// DirectSQLStatement commands MUST use positional (?) instead of named parameters.</param>
        /// <param name="ds">The DataSet or DataTable to fill with the results.</param>
        /// <param name="tableName">The name to use for the new table.</param>
        /// <returns>Returns the number of rows affected.</returns>
        public abstract int ExecuteDataSet(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataSet ds, string tableName);
        /// <summary>
        /// Target of every ExecuteDataTable overload; the overloads return whatever this method
        /// returns, so whether the passed table itself comes back is up to the subclass.
        /// </summary>
        public abstract DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataTable dataTable);
        /// <summary>
        /// The only Execute entry point that takes a CommandBehavior; the shorter ExecuteReader
        /// overloads all reach it with CommandBehavior.Default.
        /// </summary>
        public abstract IDataReader ExecuteReader(CommandBehavior behavior, CommandType commandType, string commandText, QueryParameterArray commandParameters);
        /// <summary>
        /// Target of the three ExecuteScalar overloads, which supply CommandType.Text and/or null
        /// parameters.
        /// </summary>
        public abstract object ExecuteScalar(CommandType commandType, string commandText, QueryParameterArray commandParameters);
        /// <summary>
        /// Target of the three ExecuteXmlReader overloads, which supply CommandType.Text and/or
        /// null parameters.
        /// </summary>
        public abstract XmlReader ExecuteXmlReader(CommandType commandType, string commandText, QueryParameterArray commandParameters);

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // With disposing false nothing is released, so a call of Dispose(false) leaves the
            // connection untouched.
            if (disposing)
            {
                // Disposal takes the same static lock as Open and Close, so a connection is never
                // disposed while another thread is inside Open or Close on any instance.
                lock (BaseDataAccess._syncLock)
                {
                    // Subclasses overriding Dispose(bool) need to call this base version, or the
                    // connection will not be disposed.
                    this.DBConnection.Dispose();
                }
            }
        }

        #region Additional IDataAccess members

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Runs the managed cleanup path first; SuppressFinalize afterwards tells the runtime
            // that no finalizer needs to run for this object.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        //建立数据库连接
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Open()
        {
            // Checking the state and opening happen under one lock, so two threads cannot both see
            // Closed and both call Open on the connection.
            lock (BaseDataAccess._syncLock)
            {
                // Only the Closed state triggers Open: an already open connection is left alone,
                // and a connection in any other state, such as Broken, is not reopened here.
                if (this.DBConnection.State == ConnectionState.Closed)
                {
                    this.DBConnection.Open();
                }
            }
        }

        //关闭数据库连接
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Close()
        {
            // Locked like Open so a state check and Close cannot interleave with another thread's
            // Open.
            lock (BaseDataAccess._syncLock)
            {
                // Any state other than Closed, including Broken, leads to Close, so calling Close
                // twice is harmless.
                if (this.DBConnection.State != ConnectionState.Closed)
                {
                    this.DBConnection.Close();
                }
            }
        }
        //数据库连接准备状态
        public bool IsClosed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // A null connection counts as closed. This getter does not take the lock, so its
                // answer can change right after it returns if another thread opens or closes the
                // connection.
                return this.DBConnection == null || this.DBConnection.State.Equals(ConnectionState.Closed);
            }
        }

        //执行sql语句 方法重载
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteNonQuery(CommandType commandType, string commandText)
        {
            // Passes null for commandParameters, so the call binds to the abstract three-argument
            // overload.
            return this.ExecuteNonQuery(commandType, commandText, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteNonQuery(string commandText)
        {
            // Plain SQL text is assumed: ExecuteNonQuery("DELETE FROM t") reaches the abstract
            // method as (Text, "DELETE FROM t", null).
            return this.ExecuteNonQuery(CommandType.Text, commandText, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteNonQuery(string commandText, QueryParameterArray commandParameters)
        {
            return this.ExecuteNonQuery(CommandType.Text, commandText, commandParameters);
        }
        //执行sql语句并填充数据集 方法重载
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(CommandType commandType, string commandText)
        {
            // A fresh DataSet is filled and then dropped when this method returns, so the caller
            // receives only the count from the abstract ExecuteDataSet.
            DataSet dataSet = new DataSet();
            // Setting Locale explicitly fixes culture-sensitive behaviour of the set, such as
            // string comparison and sorting, to the current thread culture at creation time.
            dataSet.Locale = System.Globalization.CultureInfo.CurrentCulture;
            return this.ExecuteDataSet(commandType, commandText, null, dataSet, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(string commandText)
        {
            DataSet dataSet = new DataSet();
            dataSet.Locale = System.Globalization.CultureInfo.CurrentCulture;
            return this.ExecuteDataSet(CommandType.Text, commandText, null, dataSet, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            DataSet dataSet = new DataSet();
            dataSet.Locale = System.Globalization.CultureInfo.CurrentCulture;
            return this.ExecuteDataSet(commandType, commandText, commandParameters, dataSet, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(string commandText, QueryParameterArray commandParameters)
        {
            DataSet dataSet = new DataSet();
            dataSet.Locale = System.Globalization.CultureInfo.CurrentCulture;
            return this.ExecuteDataSet(CommandType.Text, commandText, commandParameters, dataSet, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(CommandType commandType, string commandText, DataSet ds)
        {
            // The caller's DataSet is filled in place, so results stay available after the call; a
            // null table name is passed on for the subclass to handle.
            return this.ExecuteDataSet(commandType, commandText, null, ds, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(string commandText, DataSet ds)
        {
            return this.ExecuteDataSet(CommandType.Text, commandText, null, ds, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(string commandText, QueryParameterArray commandParameters, DataSet ds)
        {
            return this.ExecuteDataSet(CommandType.Text, commandText, commandParameters, ds, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(CommandType commandType, string commandText, string tableName)
        {
            // A null literal as the third argument would fit this overload as well as the DataSet
            // and QueryParameterArray ones, so callers passing null there must cast it for the
            // call to compile.
            DataSet dataSet = new DataSet();
            dataSet.Locale = System.Globalization.CultureInfo.CurrentCulture;
            // The table name is forwarded unchanged, but the new DataSet holding that table is not
            // returned to the caller.
            return this.ExecuteDataSet(commandType, commandText, null, dataSet, tableName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(string commandText, string tableName)
        {
            DataSet dataSet = new DataSet();
            dataSet.Locale = System.Globalization.CultureInfo.CurrentCulture;
            return this.ExecuteDataSet(CommandType.Text, commandText, null, dataSet, tableName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(CommandType commandType, string commandText, QueryParameterArray commandParameters, string tableName)
        {
            DataSet dataSet = new DataSet();
            dataSet.Locale = System.Globalization.CultureInfo.CurrentCulture;
            return this.ExecuteDataSet(commandType, commandText, commandParameters, dataSet, tableName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(string commandText, QueryParameterArray commandParameters, string tableName)
        {
            DataSet dataSet = new DataSet();
            dataSet.Locale = System.Globalization.CultureInfo.CurrentCulture;
            return this.ExecuteDataSet(CommandType.Text, commandText, commandParameters, dataSet, tableName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(CommandType commandType, string commandText, DataSet ds, string tableName)
        {
            return this.ExecuteDataSet(commandType, commandText, null, ds, tableName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(string commandText, DataSet ds, string tableName)
        {
            return this.ExecuteDataSet(CommandType.Text, commandText, null, ds, tableName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(string commandText, QueryParameterArray commandParameters, DataSet ds, string tableName)
        {
            return this.ExecuteDataSet(CommandType.Text, commandText, commandParameters, ds, tableName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ExecuteDataSet(CommandType commandType, string commandText, QueryParameterArray commandParameters, DataSet ds)
        {
            // Same as the five-argument abstract call with a null table name, leaving the default
            // table naming to the subclass.
            return this.ExecuteDataSet(commandType, commandText, commandParameters, ds, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable ExecuteDataTable(string commandText)
        {
            // Each overload without a table argument creates a new DataTable with the current
            // culture as locale and returns the result of the abstract method.
            DataTable dataTable = new DataTable();
            dataTable.Locale = System.Globalization.CultureInfo.CurrentCulture;

            return this.ExecuteDataTable(CommandType.Text, commandText, null, dataTable);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable ExecuteDataTable(CommandType commandType, string commandText)
        {
            DataTable dataTable = new DataTable();
            dataTable.Locale = System.Globalization.CultureInfo.CurrentCulture;

            return this.ExecuteDataTable(commandType, commandText, null, dataTable);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable ExecuteDataTable(CommandType commandType, string commandText, DataTable dataTable)
        {
            // With a caller-supplied table no locale is set here, so the table keeps whatever
            // locale the caller gave it.
            return this.ExecuteDataTable(commandType, commandText, null, dataTable);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable ExecuteDataTable(string commandText, QueryParameterArray commandParameters)
        {
            DataTable dataTable = new DataTable();
            dataTable.Locale = System.Globalization.CultureInfo.CurrentCulture;

            return this.ExecuteDataTable(CommandType.Text, commandText, commandParameters, dataTable);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable ExecuteDataTable(string commandText, DataTable dataTable)
        {
            return this.ExecuteDataTable(CommandType.Text, commandText, null, dataTable);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable ExecuteDataTable(string commandText, QueryParameterArray commandParameters, DataTable dataTable)
        {
            return this.ExecuteDataTable(CommandType.Text, commandText, commandParameters, dataTable);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable ExecuteDataTable(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            DataTable dataTable = new DataTable();
            dataTable.Locale = System.Globalization.CultureInfo.CurrentCulture;

            return this.ExecuteDataTable(commandType, commandText, commandParameters, dataTable);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDataReader ExecuteReader(CommandType commandType, string commandText)
        {
            // Binds to the three-argument overload below, which then adds CommandBehavior.Default,
            // so every short ExecuteReader overload takes two hops to reach the abstract method.
            return this.ExecuteReader(commandType, commandText, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDataReader ExecuteReader(string commandText)
        {
            return this.ExecuteReader(CommandType.Text, commandText, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDataReader ExecuteReader(string commandText, QueryParameterArray commandParameters)
        {
            return this.ExecuteReader(CommandType.Text, commandText, commandParameters);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDataReader ExecuteReader(CommandType commandType, string commandText, QueryParameterArray commandParameters)
        {
            // CommandBehavior.Default adds no options such as closing the connection when the
            // reader is closed, so the connection stays in whatever state it was in after the
            // reader is done.
            return this.ExecuteReader(CommandBehavior.Default, commandType, commandText, commandParameters);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object ExecuteScalar(CommandType commandType, string commandText)
        {
            // Null parameters and the given command type are passed to the abstract ExecuteScalar.
            return this.ExecuteScalar(commandType, commandText, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object ExecuteScalar(string commandText)
        {
            return this.ExecuteScalar(CommandType.Text, commandText, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object ExecuteScalar(string commandText, QueryParameterArray commandParameters)
        {
            return this.ExecuteScalar(CommandType.Text, commandText, commandParameters);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XmlReader ExecuteXmlReader(CommandType commandType, string commandText)
        {
            // Like the other short forms, this supplies null parameters and relies on the subclass
            // to produce the XmlReader.
            return this.ExecuteXmlReader(commandType, commandText, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XmlReader ExecuteXmlReader(string commandText)
        {
            return this.ExecuteXmlReader(CommandType.Text, commandText, null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XmlReader ExecuteXmlReader(string commandText, QueryParameterArray commandParameters)
        {
            return this.ExecuteXmlReader(CommandType.Text, commandText, commandParameters);
        }
        #endregion

        /// <summary>
        /// Protected, so only subclasses can create instances; it sets no state because the
        /// connection comes from the abstract DBConnection property.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected BaseDataAccess()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static BaseDataAccess()
        {
            // The static constructor runs once per type before any instance is created or static
            // member is used, so _syncLock is never null when Open, Close or Dispose lock on it.
            BaseDataAccess._syncLock = new object();
        }
    }
}
