using System;

namespace GalneRia.Common
{
    /// <summary>
    /// 自定义异常类
    /// </summary>
    [Serializable]
    public class AlritecException : Exception
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AlritecException()
        {
        }

        /// <summary>
        /// 构造异常
        /// </summary>
        /// <param name="message">错误信息说明</param>
        public AlritecException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="message">提示错误信息</param>
        /// <param name="inner">异常类</param>
        public AlritecException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// 反序列化数据
        /// </summary>
        /// <param name="info">反序列化异常信息</param>
        /// <param name="context">反序列化上下文</param>
        protected AlritecException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
