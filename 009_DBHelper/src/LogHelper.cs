/*
 * Wraps one shared log4net logger in static methods: a caller loads the XML configuration through
 * a SetConfig overload, then calls WriteLog, ErrorLog or Debug, each forwarding to the logger only
 * when its level is enabled.
 */
using log4net;
using log4net.Config;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DBHelper
{
    public class LogHelper
    {
        /// <summary>
        /// The logger is named after LogHelper itself, so every message carries that one logger
        /// name rather than the caller's type.
        /// </summary>
        public static readonly ILog logHelper = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 设置log4net的配置文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetConfig()
        {
            // With no argument, log4net reads its settings from the application's configuration
            // file.
            XmlConfigurator.Configure();
        }

        /// <summary>
        /// 设置log4net的配置文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetConfig(string logXmlFile)
        {
            // A relative name is resolved against the application's base directory, not the
            // working directory.
            FileInfo configFile = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, logXmlFile));
            XmlConfigurator.Configure(configFile);
        }

        /// <summary>
        /// 日志信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteLog(string info)
        {
            if (logHelper != null && logHelper.IsInfoEnabled)
            {
                logHelper.Info(info);
            }
        }

        /// <summary>
        /// 错误日志信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ErrorLog(string info, Exception ex)
        {
            if (logHelper != null && logHelper.IsErrorEnabled)
            {
                logHelper.Error(info, ex);
            }
        }


        /// <summary>
        /// 调试信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Debug(string info)
        {
            // Debug is usually the first level switched off, so this check is what skips the call
            // in that case.
            if (logHelper != null && logHelper.IsDebugEnabled)
            {
                logHelper.Debug(info);
            }
        }


    }
}
