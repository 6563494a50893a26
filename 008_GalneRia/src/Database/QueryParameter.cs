/*
 * Holds database command parameters in a library-neutral form: QueryParameter carries the name,
 * value, type, direction and length, plus precision, scale and source-column settings, and
 * QueryParameterArray keeps an ordered list of them. The list is created lazily on the first Add,
 * so Count reports 0 until then, and every Add returns the position the parameter took. Entries
 * are reached by position, range-checked with a ServerException when out of range, or by name,
 * matched ignoring case with the first hit winning. Replacing an entry swaps the object at that
 * position without changing the order.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace GalneRia.Database
{
    /// <summary>
    /// 数据库SQL访问参数
    /// </summary>
	public class QueryParameter
	{
        /// <summary>
        /// Compared ignoring case by the name lookups in QueryParameterArray.
        /// </summary>
        private string name;
        private object parameterValue;
        private DBDataType dataType;
        /// <summary>
        /// Starts as ParameterDirection.Input in every constructor unless an overload that takes a
        /// direction overrides it.
        /// </summary>
        private ParameterDirection direction;
        /// <summary>
        /// Zero unless set through the five- or ten-argument constructor or the DataLength setter.
        /// </summary>
        private int dataLength;
        private bool isNullable;
        /// <summary>
        /// Precision, scale, source column and source version are set only by the ten-argument
        /// constructor or their setters.
        /// </summary>
        private byte precision;
        private byte scale;
        private string sourceColumn;
        private DataRowVersion sourceVersion;

        /// <summary>
        /// Base constructor that every other overload chains to, so each instance starts with
        /// direction Input; dataType and the remaining fields keep their default values until an
        /// overload or setter fills them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public QueryParameter(string parameterName, object value)
		{
			this.name = parameterName;
			this.parameterValue = value;
			this.direction = ParameterDirection.Input;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]public QueryParameter(string parameterName, object value, DBDataType dataType)
			: this(parameterName, value)
		{
			this.dataType = dataType;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]public QueryParameter(string parameterName, object value, ParameterDirection direct)
			: this(parameterName, value)
		{
			this.direction = direct;
		}

        /// <summary>
        /// Chains through the data-type overload, then replaces the Input direction the base
        /// constructor set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public QueryParameter(string parameterName, object value, DBDataType dataType, ParameterDirection direct)
			: this(parameterName, value, dataType)
		{
			this.direction = direct;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]public QueryParameter(string parameterName, object value, DBDataType dataType, ParameterDirection direct, int dataLength)
			: this(parameterName, value, dataType, direct)
		{
			this.dataLength = dataLength;
		}

        /// <summary>
        /// Takes the value last, unlike the other overloads, but passes it up the five-argument
        /// chain, so name, value, type, direction and length are set by the earlier constructors
        /// before the five extra settings here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public QueryParameter(string parameterName, DBDataType dataType, int dataLength, ParameterDirection direct, bool isNullable, byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, object value)
			: this(parameterName, value, dataType, direct, dataLength)
		{
			this.isNullable = isNullable;
			this.precision = precision;
			this.scale = scale;
			this.sourceColumn = sourceColumn;
			this.sourceVersion = sourceVersion;
		}

        /// <summary>
        /// Clears name to an empty string, value to null, data type to DBDataType.None, direction
        /// back to Input and length to 0; isNullable, precision, scale, sourceColumn and
        /// sourceVersion keep their values, so a reused instance carries them over.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public void Reset()
        {
            this.name = "";
            this.parameterValue = null;
            this.dataType = DBDataType.None;
            this.direction = ParameterDirection.Input;
            this.dataLength = 0;
        }

        /// <summary>
        /// 属性：Name
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return this.name;
            }
            // Renaming a parameter already stored in a QueryParameterArray changes which name
            // lookups find it, since the list holds a reference to this same object.
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// 属性：Value
        /// </summary>
        public object Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return this.parameterValue;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                this.parameterValue = value;
            }
        }

        /// <summary>
        /// 属性：DataType
        /// </summary>
        public DBDataType DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return this.dataType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                this.dataType = value;
            }
        }

        /// <summary>
        /// 属性：ParameterDirect
        /// </summary>
        public ParameterDirection ParameterDirect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return this.direction;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                this.direction = value;
            }
        }

        /// <summary>
        /// 属性：DataLength
        /// </summary>
        public int DataLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return this.dataLength;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                this.dataLength = value;
            }
        }

        /// <summary>
        /// 属性：(SqlParameter)IsNullable
        /// </summary>
        public bool IsNullable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return this.isNullable;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                this.isNullable = value;
            }
        }

        /// <summary>
        /// 属性：(SqlParameter)Precision
        /// </summary>
        public byte Precision
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return this.precision;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                this.precision = value;
            }
        }

        /// <summary>
        /// 属性：(SqlParameter)Scale
        /// </summary>
        public byte Scale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return this.scale;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                this.scale = value;
            }
        }

        /// <summary>
        /// 属性：(SqlParameter)SourceColumn
        /// </summary>
        public string SourceColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return this.sourceColumn;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                this.sourceColumn = value;
            }
        }

        /// <summary>
        /// 属性：(SqlParameter)SourceVersion
        /// </summary>
        public DataRowVersion SourceVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return this.sourceVersion;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                this.sourceVersion = value;
            }
        }
	}

    /// <summary>
    /// 数据库SQL访问参数列表
    /// 实现保存多个参数访问数据库
    /// </summary>
	public class QueryParameterArray
	{
        /// <summary>
        /// Initial capacity handed to the ArrayList when it is first created; it does not cap how
        /// many parameters can be added, because ArrayList grows past it.
        /// </summary>
        private int capacity;
        /// <summary>
        /// Created lazily by GetParameters; until then Count reports 0, so CheckIndex rejects every
        /// index and FindIndex returns -1.
        /// </summary>
        private ArrayList parameters;

        [MethodImpl(MethodImplOptions.NoInlining)]public QueryParameterArray()
		{
			this.capacity = 100;
		}

        /// <summary>
        /// A negative size is accepted here and only fails when the first Add makes GetParameters
        /// build the ArrayList, which then throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public QueryParameterArray(int size)
		{
			this.capacity = size;
		}

        /// <summary>
        /// 属性：参数的数量
        /// </summary>
		public int Count
		{
            [MethodImpl(MethodImplOptions.NoInlining)]get
			{
				// Lets Count be read before any parameter is added, without creating the list.
				if(this.parameters == null)
				{
					return 0;
				}
				else
				{
					return this.parameters.Count;
				}
			}
		}

        #region 添加参数
        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="parameter">Query参数类实例</param>
        /// <returns>添加的参数在容器中的位置</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public int Add(QueryParameter parameter)
        {
            // Creates the list on first use and returns ArrayList.Add's result, the zero-based
            // position: the first parameter gets 0, the second 1, and so on. Duplicate names are
            // not rejected; name lookups then reach only the first of them.
            return this.GetParameters().Add(parameter);
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="value">参数值</param>
        /// <returns>添加的参数在容器中的位置</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public int Add(string parameterName, object value)
        {
            // Each convenience overload builds a QueryParameter with the matching constructor and
            // funnels it through Add(QueryParameter), so lazy list creation and the returned
            // position work the same for all of them.
            return this.Add(new QueryParameter(parameterName, value));
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="value">参数值</param>
        /// <param name="dataType">数据库数据类型</param>
        /// <returns>添加的参数在容器中的位置</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public int Add(string parameterName, object value, 
            DBDataType dataType)
        {
            return this.Add(new QueryParameter(parameterName, 
                value, dataType));
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="value">参数值</param>
        /// <param name="direct">参数方向</param>
        /// <returns>添加的参数在容器中的位置</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public int Add(string parameterName, object value, 
            ParameterDirection direct)
        {
            return this.Add(new QueryParameter(parameterName, 
                value, direct));
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="value">参数值</param>
        /// <param name="dataType">数据库数据类型</param>
        /// <param name="direct">参数方向</param>
        /// <returns>添加的参数在容器中的位置</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public int Add(string parameterName, object value, 
            DBDataType dataType, ParameterDirection direct)
        {
            return this.Add(new QueryParameter(parameterName, 
                value, dataType, direct));
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="dataType">数据库数据类型</param>
        /// <param name="dataLength">数据长度</param>
        /// <param name="direct">参数方向</param>
        /// <param name="isNullable">是否允许为空</param>
        /// <param name="precision">数据精度</param>
        /// <param name="scale">数据范围</param>
        /// <param name="sourceColumn">参数连接的列</param>
        /// <param name="sourceVersion">参数连接的版本数据类型</param>
        /// <param name="value">参数的值</param>
        /// <returns>添加的参数在容器中的位置</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public int Add(string parameterName, DBDataType dataType, int dataLength,
            ParameterDirection direct, bool isNullable, byte precision, byte scale, string sourceColumn,
            DataRowVersion sourceVersion, object value)
        {
            // Forwards the arguments in the ten-argument constructor's order, with the value last.
            return this.Add(new QueryParameter(parameterName, 
                dataType, dataLength, direct, isNullable, precision, scale, sourceColumn, sourceVersion, value));
        }
        #endregion

        #region 群组参数操作
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="index">参数位于容器中的位置</param>
        /// <returns>Query参数类实例</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public QueryParameter GetItem(int index)
        {
            // CheckIndex throws ServerException for any index outside 0 to Count-1; with three
            // parameters, indexes 0 to 2 return the stored object and 3 or -1 throw.
            if (this.CheckIndex(index))
            {
                return (QueryParameter)this.parameters[index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="index">参数位于容器中的位置</param>
        /// <param name="newParameter">Query参数类实例</param>
        /// <returns>布尔值(成功或失败)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool SetItem(int index, QueryParameter newParameter)
        {
            bool isCorrect = false;
            // Validates the position with the same throwing CheckIndex as GetItem, then replaces
            // the entry in place, so order and Count stay the same.
            isCorrect = this.CheckIndex(index);
            if (!isCorrect)
            {
                return false;
            }
            return this.ReplaceAt(index, newParameter);
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <returns>Query参数类实例</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public QueryParameter GetItem(string parameterName)
        {
            // Finds the position with the same ignore-case, first-match rule that SetItem uses,
            // then casts the stored entry back to QueryParameter.
            int index = -1;
            index = this.FindIndex(parameterName);
            return (QueryParameter)this.parameters[index];
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="newParameter">Query参数类实例</param>
        /// <returns>布尔值(成功或失败)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool SetItem(string parameterName, QueryParameter newParameter)
        {
            int index = 0;
            // A name that matches no entry gives -1, and the method returns false without touching
            // the list; a match replaces the first entry whose name equals parameterName ignoring
            // case, e.g. @Id replaces an entry named @ID.
            index = this.FindIndex(parameterName);
            if (index < 0)
            {
                return false;
            }
            return this.ReplaceAt(index, newParameter);
        }
        #endregion

        /// <summary>
        /// 初始化参数列表
        /// </summary>
        /// <returns>参数列表类实例</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]private ArrayList GetParameters()
        {
            // Builds the ArrayList only once, with the capacity chosen at construction, and reuses
            // it on every later call.
            if (this.parameters == null)
            {
                try
                {
                    this.parameters = new ArrayList(this.capacity);
                }
                catch
                {
                    throw;
                }
            }
            return this.parameters;
        }

        /// <summary>
        /// 检查索引是否有效
        /// </summary>
        /// <param name="index">参数位于容器中的位置</param>
        /// <returns>索引有效时返回true</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]private bool CheckIndex(int index)
        {
            // Valid positions run from 0 to Count-1, and before the first Add Count is 0, so every
            // index fails. The message wraps the index, formatted in the current culture, between
            // two stored text pieces.
            if ((index < 0) || (index >= this.Count))
            {
                throw new ServerException(EncryptedStrings.Get(5144) + index.ToString(System.Globalization.CultureInfo.CurrentCulture) + EncryptedStrings.Get(5162));
            }
            return true;
        }

        /// <summary>
        /// 设置新的queryparameter
        /// </summary>
        /// <param name="index">参数位于容器中的位置</param>
        /// <param name="o">Query参数类实例</param>
        /// <returns>布尔值(成功或失败)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]private bool ReplaceAt(int index, QueryParameter o)
        {
            if ((index < 0) && (index >= this.Count))
            {
                return false;
            }
            // Assigns in place, so the slot keeps its position and the old parameter is dropped
            // from the list.
            this.parameters[index] = o;
            return true;
        }

        /// <summary>
        /// 查找指定名称的参数在容器中的位置
        /// </summary>
        /// <param name="e">参数名称</param>
        /// <returns>参数的位置，未找到时返回-1</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]private int FindIndex(string e)
        {
            int indexfind = -1;
            QueryParameter tmp = null;
            string str = "";
            string _name = e;
            // Without a list no search runs and -1 is returned.
            if (this.parameters != null)
            {
                // Both sides are lowered in the current culture and then compared ignoring case in
                // that culture, so @UserName and @username match.
                _name = _name.ToLower(System.Globalization.CultureInfo.CurrentCulture);
                for (int i = 0; i < this.Count; i++)
                {
                    // Goes through GetItem, so each step also passes CheckIndex; i stays within 0
                    // to Count-1, so that check never throws here.
                    tmp = this.GetItem(i);
                    str = tmp.Name;
                    str = str.ToLower(System.Globalization.CultureInfo.CurrentCulture);
                    if (str.Equals(_name, System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Stops at the first match, so when names repeat, only the earliest
                        // position is ever returned.
                        indexfind = i;
                        break;
                    }
                }
            }
            return indexfind;
        }
	}
}
