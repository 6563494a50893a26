/*
 * Defines the exception type that BaseData catches on database failures, and the integer result
 * codes its methods return. ServerException keeps its message both in the base Exception and in
 * its own strMsg property.
 */
using System;
using System.Runtime.CompilerServices;

namespace GalneRia.Database
{
    /// <summary>
    /// 定义异常类
    /// </summary>
    public class ServerException : Exception
    {
        /// <summary> 
        /// 异常信息
        /// </summary>        
        private string _stringMsg;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ServerException()
        {
            // The parameterless constructor leaves strMsg empty, while the base Message holds the
            // framework's default text.
            _stringMsg = String.Empty;
        }

        /// <summary>
        /// 构造函数
        /// </summary>        
        public ServerException(string strMsg) : base (strMsg)
        {
            _stringMsg = String.Empty;
            // The message is passed to the base class and also kept here; setting strMsg later
            // does not change Message.
            _stringMsg = strMsg;
        }

        public string strMsg
        {
            get { return _stringMsg; }
            set { _stringMsg = value; }
        }
    }

    /// <summary>
    /// 错误常量
    /// </summary>
    public sealed class ErrorCode
    {
        /// <summary>
        /// Plain integer constants compared by value: R_OK is 0 and every other code is non-zero.
        /// The numbers are not contiguous, since 10 to 15 and 21 to 29 are unassigned.
        /// </summary>
        public const int R_OK = 0;                  //正常
        public const int R_FAIL = 1;                //失败
        public const int R_EXIST = 2;               //记录存在
        public const int R_NOTEXIST = 3;            //记录不存在
        public const int R_EXCEPTION = 4;           //异常
        public const int R_FILEERROR = 5;           //文件打开错
        public const int R_VERSIONERROR = 6;        //版本错
        public const int R_APPERROR = 7;            //应用程序错
        public const int R_PARAMERROR = 8;          //参数错
        public const int R_DBCONNECTERROR = 9;      //连接数据库失败
        public const int R_STRINGOVERLONG = 16;     //字符串长度过长
        public const int R_NOMETADATATYPE = 17;     //类型不在NATIVEDB支持列
        public const int R_METAIdERROR = 18;        //数据库操作返回的ID错
        public const int R_AFFECTROWISNULL = 19;    //数据库操作影响行为0
        public const int R_TABLENOTINIT = 20;       //数据库表没有初始化
        public const int R_DOGERROR = 30;           //加密锁错误
    }
}
