/*
 * Wraps an IDataAccess object built from a configuration file and offers helpers for SQL, stored
 * procedures, DataSets and binary fields. Results come back either directly or as integer codes
 * from ErrorCode. Connection settings live in static fields, so the first successful
 * ConnectDataBase in the process reads and decrypts them, and later instances reuse them.
 * ConnectDataBase must succeed before any member that touches m_iDataManage. ServerException
 * failures become text in _stringError, read through GetLastError, plus a null, -1 or error-code
 * result.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Globalization;

using GalneRia.Database.Entity;
using GalneRia.Database.Factory;
using GalneRia.Common;
using GalneRia.Security;

namespace GalneRia.Database
{
    [Obsolete]
    /// <summary>
    /// 数据处理基类
    /// </summary>
    public abstract class BaseData : IDisposable
    {
        /// <summary>
        /// 数据访问对象
        /// </summary>
        protected IDataAccess m_iDataManage;

        /// <summary>
        /// Set by Initialize(AppOwnerType), but the first load in ConnectDataBase overwrites it
        /// with the value parsed from the configuration file.
        /// </summary>
        protected AppOwnerType m_eOwnerType;
        /// <summary>
        /// Holds the text of the most recent failure; each failing call overwrites it, and
        /// successful calls leave it unchanged.
        /// </summary>
        protected string _stringError;
        /// <summary>
        /// Static, so the connection string is read once per process and shared by every instance;
        /// after decryption it holds the plain string.
        /// </summary>
        private static string _stringConnect;
        private static string _stringProviderType;
        private static string _stringOwnerType;
        /// <summary>
        /// Per-instance flag: once true, ConnectDataBase skips loading and factory creation and
        /// only reruns Initialize.
        /// </summary>
        protected bool m_bLoad;
        /// <summary>
        /// When empty, the non-web branch of ConnectDataBase builds a default path instead.
        /// </summary>
        protected string _stringConfigPath;
        /// <summary>
        /// Static marker that _stringConnect has already been decrypted, so a second instance does
        /// not decrypt the plain string again.
        /// </summary>
        private static bool _bDecrypt;
        /// <summary>
        /// Chooses which configuration path ConnectDataBase builds: the application base directory
        /// when true, the parent of the current directory when false.
        /// </summary>
        protected bool m_bWeb;
        /// <summary>
        /// When true, ConnectDataBase passes the stored connection string through
        /// SecurityUtility.GetPassword before use.
        /// </summary>
        protected bool _bEncrytConnect;


        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public BaseData()
        {
            // Defaults: no owner type, non-web path lookup, and an encrypted connection string
            // expected.
            m_eOwnerType = AppOwnerType.APP_NONE;
            m_bWeb = false;
            _bEncrytConnect = true;
        }

        #region 基类公共基础方法

        /// <summary>
        /// 用于自动释放内存资源        
        /// </summary>
        public void Dispose()
        {
            // 如果已打开
            if (m_iDataManage != null)
            {
                // Only the connection is closed; m_iDataManage keeps its reference, so Open can be
                // called again afterwards.
                m_iDataManage.Close();
            }
            //从析构函数队里中移除指定的对象
            GC.SuppressFinalize(this);
        }

        #endregion

        #region 初始化相关方法
        /// <summary>
        /// 方法的缺省实现,供子类覆盖,由子类实现初始化工作
        /// </summary>            
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// 根据权利人类型进行初始化
        /// </summary>                        
        public void Initialize(AppOwnerType eOwnerType)
        {
            // The owner type is stored before the virtual hook runs, so an overriding Initialize
            // can read it.
            this.m_eOwnerType = eOwnerType;
            this.Initialize();
        }


        /// <summary>
        /// 连接数据库
        /// </summary>
        public bool ConnectDataBase()
        {
            // Only ServerException is caught here; any other exception from configuration reading,
            // decryption or the factory reaches the caller.
            try
            {
                if (!m_bLoad)
                {
                    string stringSysPath;
                    // 如果为客户机，则从客户端配置文件中获取相关的配置信息
                    if (m_bWeb)
                    {
                        if (string.IsNullOrEmpty(_stringConnect))
                        {
                            string strSysFile = string.Empty;
                            // The leading backslash is trimmed because Path.Combine discards the
                            // first path when the second one is rooted.
                            strSysFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConstVar.ServerProperties_ConfigFile.TrimStart('\\'));
        
                            GalneRia.Common.ServerConfiguration.SetPath(strSysFile);

                            _stringConnect = GalneRia.Common.ServerConfiguration.GetItem(ConstVar.Connect);
                            _stringProviderType = GalneRia.Common.ServerConfiguration.GetItem(ConstVar.ProviderType);
                            _stringOwnerType = GalneRia.Common.ServerConfiguration.GetItem(ConstVar.OwnerType);
                            _bDecrypt = false;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(_stringConnect))
                        {
                            stringSysPath = string.Empty;

                            // 如果配置文件的对不存在，则设置为缺省的配置文件
                            if (String.IsNullOrEmpty(_stringConfigPath))
                            {
                                // The parent of the current working directory is used, and the
                                // constant is appended by plain concatenation with no separator
                                // inserted.
                                stringSysPath = Directory.GetCurrentDirectory();
                                stringSysPath = Directory.GetParent(stringSysPath).FullName;
                                stringSysPath += ConstVar.ServerProperties_ConfigFile;
                            }
                            // 如果指定了配置路径,则进行设置
                            else
                            {
                                stringSysPath = _stringConfigPath;
                            }

                            // 获取配置文件路径
                            GalneRia.Common.ServerConfiguration.SetPath(stringSysPath);
                            _stringConnect = GalneRia.Common.ServerConfiguration.GetItem(ConstVar.Connect);
                            _stringProviderType = GalneRia.Common.ServerConfiguration.GetItem(ConstVar.ProviderType);
                            _stringOwnerType = GalneRia.Common.ServerConfiguration.GetItem(ConstVar.OwnerType);
                            _bDecrypt = false;
                        }
                    }

                    // Reached by both branches, including when the settings were loaded earlier by
                    // another instance but the string is still empty.
                    if (string.IsNullOrEmpty(_stringConnect))
                    {
                        _stringError = "数据库连接字符串为空";
                        return false;
                    }

                    // 解密
                    if (_bEncrytConnect)
                    {
                        //解密步骤改进为在创建连接时生效
                        if (!_bDecrypt)
                        {
                            //根据DLL（设计）特性，语句增强性不在此类里面封闭
                            _stringConnect = SecurityUtility.GetPassword(_stringConnect);
                            // Because the flag is static, later instances skip this step and use
                            // the already-decrypted string.
                            _bDecrypt = true;
                        }

                        // An empty result from decryption counts as failure; _stringConnect is
                        // then empty, so the message carries no string.
                        if (String.IsNullOrEmpty(_stringConnect))
                        {
                            _stringError = String.Format(CultureInfo.CurrentCulture, "解密连接字符串错误: {0}", _stringConnect);
                            return false;
                        }
                    }

                    // The provider name from the configuration selects the concrete access class
                    // the factory returns.
                    DBProviderTypes type = DataAccessFactory.GetDBProviderType(_stringProviderType);
                    // 根据数据库的连接字符串创建数据管理类
                    m_iDataManage = DataAccessFactory.CreateDataAccess(_stringConnect, type);

                    //获取来客户端类型
                    m_eOwnerType = GetOwnerType(_stringOwnerType);

                    // Set only after the access object exists, so a failed attempt can be retried
                    // by calling ConnectDataBase again.
                    m_bLoad = true;
                }
                // Runs on every successful call, including calls after the first load, so the
                // subclass hook may run more than once.
                this.Initialize();
                return true;
            }
            catch (ServerException ex)
            {
                _stringError = String.Format(CultureInfo.CurrentCulture, "数据库连接失败！数据库错误: {0}.{1}",ex.Source, ex.Message);
            }

            return false;
        }

        /// <summary>
        /// 打开数据库连接
        /// </summary>
        public void Open()
        {
            // Requires a successful ConnectDataBase first; before that m_iDataManage is null and
            // this throws.
            m_iDataManage.Open();
        }

        /// <summary>
        /// 关闭数据库连接
        /// </summary>        
        public void Close()
        {
            m_iDataManage.Close();
        }




        /// <summary>
        /// 启动数据库事务
        /// </summary>

        public IDbTransaction BeginTransaction()
        {
            // The connection is opened and left open, because the transaction needs it until the
            // caller commits or rolls back.
            m_iDataManage.Open();
            return m_iDataManage.BeginTransaction();
        }

        /// <summary>
        /// 获得错误信息
        /// </summary>        
        public string GetLastError()
        {
            return _stringError;
        }


        /// <summary>
        /// Clear this before ConnectDataBase when the configured connection string is stored in
        /// plain text.
        /// </summary>
        public bool bEncrytConnect
        {
            get
            {
                return _bEncrytConnect;
            }
            set
            {
                _bEncrytConnect = value;
            }
        }

        /// <summary>
        /// The comparison uses the current culture, so the result can vary with the thread culture.
        /// Any value other than "CS", including empty, gives APP_RS. A null argument throws.
        /// </summary>
        protected AppOwnerType GetOwnerType(string strOwnerType)
        {
            if (strOwnerType.Equals("CS", StringComparison.CurrentCultureIgnoreCase))
            {
                return AppOwnerType.APP_CS;
            }
            else
                return AppOwnerType.APP_RS;
        }

        #endregion

        #region 基类数据处理方法
        /// <summary>
        /// 用于操作数据库,读取数据到流中
        /// </summary>        
        public IDataReader ExecuteReader(string stringSql)
        {
            return ExecuteReader(CommandType.Text, stringSql, null);
        }

        public IDataReader ExecuteReader(CommandType commandType, string stringSql,
            QueryParameterArray commandParameters)
        {
            try
            {
                // There is no finally/Close here, because the returned reader needs the open
                // connection; the caller closes the reader and then calls Close.
                this.m_iDataManage.Open();
                IDataReader iData = this.m_iDataManage.ExecuteReader(CommandBehavior.Default,
                    commandType, stringSql, commandParameters);

                // A null reader is returned as-is, with the access layer's LastError copied into
                // _stringError for GetLastError.
                if (iData == null)
                {
                    _stringError = string.Format(CultureInfo.CurrentCulture,
                        "ExecuteReader出错:{0} 错误信息: {1}", stringSql, m_iDataManage.LastError);
                }

                return iData;
            }
            catch (ServerException e)
            {
                _stringError = string.Format(CultureInfo.CurrentCulture,
                    "ExecuteReader出错: {0}.{1}", e.Source, e.Message);
            }

            return null;
        }

        public Object ExecuteScalar(string sql)
        {
            return ExecuteScalar(CommandType.Text, sql, null);
        }

        public Object ExecuteScalar(CommandType commandType, string stringSql,
            QueryParameterArray commandParameters)
        {
            try
            {
                // Opened here and closed in the finally block, so the scalar is fully read before
                // the connection goes away.
                this.m_iDataManage.Open();
                Object obj = m_iDataManage.ExecuteScalar(commandType, stringSql, commandParameters);

                if (obj == null)
                {
                    _stringError = string.Format(CultureInfo.CurrentCulture,
                        "ExecuteScalar出错: {0} 错误信息:{1}", stringSql, m_iDataManage.LastError);
                }

                return obj;
            }
            catch (ServerException e)
            {
                _stringError = string.Format(CultureInfo.CurrentCulture,
                    "ExecuteScalar出错:{0} {1}.{2}", stringSql, e.Source, e.Message);
            }
            finally
            {
                this.m_iDataManage.Close();
            }

            return null;
        }

        /// <summary>
        /// 用于操作数据库
        /// </summary>    
        public int ExecuteSqlNoQuery(string stringSql)
        {
            return ExecuteSqlNoQuery(CommandType.Text, stringSql, null);
        }

        public int ExecuteSqlNoQuery(CommandType commandType, string stringSql, QueryParameterArray arrayParam)
        {
            try
            {
                this.m_iDataManage.Open();
                // The finally block closes the connection after the return value is computed, so
                // the affected-row count is still returned.
                return this.m_iDataManage.ExecuteNonQuery(commandType, stringSql, arrayParam);
            }
            catch (ServerException e)
            {
                _stringError = string.Format(CultureInfo.CurrentCulture,
                    "SQL执行出错: {0}.{1}", e.Source, e.Message);

                // This is the only method in the class that also writes the failure to the log.
                LogUtility.Error(_stringError);
            }
            finally
            {
                this.m_iDataManage.Close();
            }

            return -1;
        }

        /// <summary>
        /// 使用存储过程更新数据库
        /// </summary>        
        public int ExecuteStoreProcedure(string stringStoreProc, QueryParameterArray arrayParam)
        {
            return ExecuteSqlNoQuery(CommandType.StoredProcedure, stringStoreProc, arrayParam);
        }

        public int ExecuteStoreProcedure(string stringStoreProc)
        {
            return ExecuteStoreProcedure(stringStoreProc, null);
        }

        /// <summary>
        /// 从数据库读到到程序DataSet的对象中,同时增加额外的相关数据
        /// </summary>        
        public int GetDataSet(CommandType commandType, string stringSql,
            QueryParameterArray commandParameters, DataSet dsData, string strTableName)
        {
            // Starts as R_FAIL, so a ServerException yields 1; otherwise the value from
            // ExecuteDataSet is passed through unchanged.
            int iResult = ErrorCode.R_FAIL;
            try
            {
                this.m_iDataManage.Open();
                iResult = this.m_iDataManage.ExecuteDataSet(commandType, stringSql, commandParameters,
                    dsData, strTableName);
            }
            catch (ServerException e)
            {
                _stringError = string.Format(CultureInfo.CurrentCulture,
                    "数据库查询出错: {0}.{1}", e.Source, e.Message);
            }
            finally
            {
                this.m_iDataManage.Close();
            }

            return iResult;
        }

        public int GetDataSet(string stringSql, DataSet dsData, string stringTableName)
        {
            return GetDataSet(CommandType.Text, stringSql, null, dsData, stringTableName);
        }

        /// <summary>
        /// 从数据库读到到程序DataSet的对象中
        /// </summary>                
        public DataTable GetDataTable(CommandType commandType, string stringSql,
            QueryParameterArray commandParameters)
        {
            // Unlike the other query methods, this neither opens nor closes the connection and
            // catches nothing, so the access layer's behaviour decides both.
            return m_iDataManage.ExecuteDataTable(commandType, stringSql, commandParameters);
        }

        #endregion

        #region "Blob字段使用,仅用于特定情况"

        /// <summary>
        /// 读取数据库中blob字段的文件到文件中
        /// 特殊用途
        /// </summary>        
        public int GetBlobData(string stringSql, string stringFile)
        {
            try
            {
                this.m_iDataManage.Open();
                // SequentialAccess streams columns in order, so only column 0 is read, and only
                // from the first row.
                IDataReader iDataReader = this.m_iDataManage.ExecuteReader(CommandBehavior.SequentialAccess,
                    CommandType.Text, stringSql, null);

                if (iDataReader == null)
                {
                    return ErrorCode.R_NOTEXIST;
                }

                // GetBytes with a null buffer returns the field's length, which sizes the array;
                // the second call then copies the whole field. For a 2048-byte field, one
                // 2048-byte array is filled.
                int iIndex = 0;
                iDataReader.Read();

                //申明缓冲区的长度,读取数据
                byte[] cbArray = new byte[iDataReader.GetBytes(iIndex, 0, null, 0, int.MaxValue)];
                iDataReader.GetBytes(iIndex, 0, cbArray, 0, cbArray.Length);
                iDataReader.Close();

                // 写入数据库中存储的文件
                if (stringFile == string.Empty)
                {
                    // An empty file name falls back to the default temporary file path defined in
                    // ConstVar.
                    stringFile = ConstVar.Temp_DownboldFile;
                }

                // FileMode.Create creates the file or truncates an existing one, so earlier
                // contents are replaced.
                FileStream fsLocal = new FileStream(stringFile, FileMode.Create, FileAccess.Write);
                fsLocal.Write(cbArray, 0, cbArray.Length);
                fsLocal.Close();
            }
            catch (ServerException e)
            {
                _stringError = string.Format(CultureInfo.CurrentCulture,
                    "更新用户信息错误: {0}.{1}", e.Source, e.Message);

                return ErrorCode.R_EXCEPTION;
            }
            finally
            {
                this.m_iDataManage.Close();
            }

            return ErrorCode.R_OK;
        }

        /// <summary>
        /// 写入数据到Blob字段中,特殊用途
        /// </summary>        
        public int SetBlobData(string stringParamName, string stringSql, string stringFile)
        {
            try
            {
                // The whole file is loaded into memory and sent as one binary input parameter
                // named stringParamName, sized to the file length.
                FileStream fsLocal = new FileStream(stringFile, FileMode.Open, FileAccess.Read);
                byte[] cbArray = new byte[fsLocal.Length];
                fsLocal.Read(cbArray, 0, cbArray.Length);
                fsLocal.Close();

                // 设置存储过程参数
                QueryParameter arrayParam = new QueryParameter(stringParamName, DBDataType.Binary,
                    cbArray.Length, ParameterDirection.Input, false, 0, 0, null,
                    DataRowVersion.Current, cbArray);

                QueryParameterArray arrParam = new QueryParameterArray();
                arrParam.Add(arrayParam);

                this.m_iDataManage.Open();
                int iRecord = this.m_iDataManage.ExecuteNonQuery(stringSql, arrParam);

                // An affected-row count of -1 is treated as failure and reported with the access
                // layer's LastError.
                if (iRecord == -1)
                {
                    _stringError = string.Format(CultureInfo.CurrentCulture,
                        "数据库更新失败:{0}", m_iDataManage.LastError);

                    return ErrorCode.R_FAIL;
                }
            }
            catch (ServerException e)
            {
                _stringError = string.Format(CultureInfo.CurrentCulture,
                    "更新用户信息错误: {0}.{1}", e.Source, e.Message);

                return ErrorCode.R_EXCEPTION;
            }
            finally
            {
                this.m_iDataManage.Close();
            }

            return ErrorCode.R_OK;
        }

        public int RetrieveImageData(string sql, ref string imageContent)
        {
            try
            {
                // The output is cleared first, so when no row exists or the field is empty the
                // caller gets "" together with R_OK.
                imageContent = "";

                m_iDataManage.Open();
                IDataReader dataReader = m_iDataManage.ExecuteReader(CommandBehavior.SequentialAccess,
                    CommandType.Text, sql, null);

                if (dataReader == null)
                {
                    return ErrorCode.R_NOTEXIST;
                }


                int iIndex = 0;
                long lLen;
                if (dataReader.Read())
                {
                    // The length query uses a null buffer; a zero or negative length skips
                    // decoding and leaves imageContent empty.
                    lLen = dataReader.GetBytes(iIndex, 0, null, 0, Int32.MaxValue);
                    if (lLen > 0)
                    {
                        byte[] cbData = new byte[lLen];
                        dataReader.GetBytes(iIndex, 0, cbData, 0, cbData.Length);

                        // The bytes are decoded as UTF-8, matching the bytes that the AddImageData
                        // overloads store.
                        UTF8Encoding utfReader = new UTF8Encoding();
                        imageContent = utfReader.GetString(cbData);
                    }
                }
                dataReader.Close();
            }
            catch (ServerException e)
            {
                _stringError = string.Format(CultureInfo.CurrentCulture,
                    "数据库查询出错: {0}.{1}", e.Source, e.Message);

                return ErrorCode.R_EXCEPTION;
            }
            finally
            {
                m_iDataManage.Close();
            }

            return ErrorCode.R_OK;
        }

        public int RetrieveImageData(string sql, Encoding coding, ref string imageContent)
        {
            try
            {
                imageContent = "";

                m_iDataManage.Open();
                IDataReader dataReader = m_iDataManage.ExecuteReader(CommandBehavior.SequentialAccess,
                    CommandType.Text, sql, null);

                if (dataReader == null)
                {
                    // Returns 3, the same value as ErrorCode.R_NOTEXIST.
                    return 3;
                }

                int iIndex = 0;
                long lLen;
                if (dataReader.Read())
                {
                    lLen = dataReader.GetBytes(iIndex, 0, null, 0, Int32.MaxValue);
                    if (lLen > 0)
                    {
                        byte[] cbData = new byte[lLen];
                        dataReader.GetBytes(iIndex, 0, cbData, 0, cbData.Length);

                        // The caller's encoding decodes the bytes; reading data stored by
                        // AddImageData needs UTF-8, since that is what it writes.
                        imageContent = coding.GetString(cbData);
                    }
                }
                dataReader.Close();
            }
            catch (ServerException e)
            {
                this._stringError = string.Format(CultureInfo.CurrentCulture,
                    "数据库查询出错: {0}.{1}", e.Source, e.Message);

                return ErrorCode.R_EXCEPTION;
            }
            finally
            {
                this.m_iDataManage.Close();
            }

            return ErrorCode.R_OK;
        }

        public int RetrieveImageData(string sql, byte[] imageContent, ref long lLen)
        {
            try
            {
                // lLen is changed only when a row with a non-empty field exists; otherwise it
                // keeps the caller's value. Passing a null buffer queries the length alone.
                m_iDataManage.Open();
                IDataReader dataReader = m_iDataManage.ExecuteReader(CommandBehavior.SequentialAccess,
                    CommandType.Text, sql, null);

                if (dataReader == null)
                {
                    return ErrorCode.R_NOTEXIST;
                }

                int iIndex = 0;
                if (dataReader.Read())
                {
                    long lDataLen = dataReader.GetBytes(iIndex, 0, null, 0, Int32.MaxValue);
                    if (lDataLen > 0)
                    {
                        lLen = lDataLen;
                        // The data is copied into the caller's buffer, up to its length. lLen
                        // reports the full length of the field.
                        if (imageContent != null)
                        {
                            dataReader.GetBytes(iIndex, 0, imageContent, 0, (int)Math.Min(lDataLen, imageContent.Length));
                        }
                    }
                }
                dataReader.Close();
            }
            catch (ServerException e)
            {
                _stringError = string.Format(CultureInfo.CurrentCulture,
                    "数据库查询出错: {0}.{1}", e.Source, e.Message);

                return ErrorCode.R_EXCEPTION;
            }
            finally
            {
                m_iDataManage.Close();
            }

            return ErrorCode.R_OK;
        }

        public int AddImageData(string paramName, string sql, string imageContent)
        {
            // The string is stored as UTF-8 bytes, which the first RetrieveImageData overload
            // decodes back.
            UTF8Encoding utfWriter = new UTF8Encoding();
            byte[] cbData = utfWriter.GetBytes(imageContent);

            return AddImageData(paramName, sql, cbData, cbData.Length);
        }

        public int AddImageData(string paramName, string sql, string imageContent, Encoding encoding)
        {
            // The text is encoded with the given encoding and then converted, so the stored bytes
            // are UTF-8 in every case.
            byte[] cbData = encoding.GetBytes(imageContent);

            // 把编码转换为UTF8编码
            if (encoding != Encoding.UTF8)
            {
                Encoding encod = Encoding.UTF8;
                // Encoding.Convert decodes with the source encoding and re-encodes with the
                // target, so the bytes for "中" become the three-byte UTF-8 sequence.
                cbData = Encoding.Convert(encoding, encod, cbData);
            }

            // 调用插入图形的函数
            return AddImageData(paramName, sql, cbData, cbData.Length);
        }

        public int AddImageData(string strParamName, string stringSql, byte[] imageContent, int iLen)
        {
            try
            {
                // iLen sets the parameter size; the whole imageContent array is supplied as the
                // value.
                QueryParameter queryParam = new QueryParameter(strParamName, DBDataType.Binary, iLen,
                    ParameterDirection.Input, false, 0, 0, null,
                     DataRowVersion.Current, imageContent);

                QueryParameterArray arrParam = new QueryParameterArray();
                arrParam.Add(queryParam);

                m_iDataManage.Open();
                int iRecord = m_iDataManage.ExecuteNonQuery(stringSql, arrParam);
                // On -1 or a ServerException only a code is returned; this overload does not set
                // _stringError.
                if (iRecord == -1)
                {
                    return ErrorCode.R_FAIL;
                }
            }
            catch (ServerException)
            {
                return ErrorCode.R_EXCEPTION;
            }
            finally
            {
                m_iDataManage.Close();
            }

            return ErrorCode.R_OK;
        }

        public void GetEncoding(Byte[] buffer, ref Encoding suggestedEncoding)
        {
            // Buffers of three bytes or fewer get Encoding.Default, and a null buffer throws,
            // because Length is read first.
            if (buffer.Length > 3)
            {
                int iFirst = buffer[0];
                int iSecond = buffer[1];
                int iThird = buffer[2];

                // Byte-order marks are checked first: FE FF gives big-endian UTF-16; FF FE
                // followed by anything but FF gives little-endian UTF-16; EF BB BF gives UTF-8.
                if (iFirst == 0xfe && iSecond == 0xff)
                {
                    suggestedEncoding = Encoding.BigEndianUnicode;
                }
                else if (iFirst == 0xff && iSecond == 0xfe && iThird != 0xff)
                {
                    suggestedEncoding = Encoding.Unicode;
                }
                else if (iFirst == 0xEF && iSecond == 0xBB & iThird == 0xBF)
                {
                    suggestedEncoding = Encoding.UTF8;
                }
                else if (iSecond == 0)
                {
                    suggestedEncoding = Encoding.Unicode;
                }
                else
                {
                    // Any other pattern falls back to the system default encoding.
                    suggestedEncoding = Encoding.Default;
                }
            }
            else
            {
                suggestedEncoding = Encoding.Default;
            }
        }
        #endregion
    }
}
