/*
 * Static wrappers over NLog that write one message at Info, Error, Warn or Debug level. Each level
 * has two overloads. One logs through GetCurrentClassLogger. The other logs through the logger
 * whose name the caller passes, so NLog configuration rules for that name decide where the message
 * goes. A logger is looked up on every call, and nothing is cached in the class.
 */
namespace GalneRia.Common
{
    using NLog;
    using System;
    using System.Runtime.CompilerServices;

    public sealed class LogUtility
    {
        public static void Info(string msg)
        {
            // GetCurrentClassLogger names the logger after the class that calls it, which is
            // LogUtility here. Every single-argument overload therefore shares one logger name,
            // whoever called it.
            Logger currentClassLogger = LogManager.GetCurrentClassLogger();
            currentClassLogger.Info(msg);
        }

        public static void Info(string msg, string name)
        {
            Logger logger = LogManager.GetLogger(name);
            logger.Info(msg);
        }

        public static void Error(string msg)
        {
            Logger currentClassLogger = LogManager.GetCurrentClassLogger();
            currentClassLogger.Error(msg);
        }

        public static void Error(string msg, string name)
        {
            Logger logger = LogManager.GetLogger(name);
            logger.Error(msg);
        }

        public static void Warn(string msg)
        {
            Logger currentClassLogger = LogManager.GetCurrentClassLogger();
            currentClassLogger.Warn(msg);
        }

        public static void Warn(string msg, string name)
        {
            Logger logger = LogManager.GetLogger(name);
            logger.Warn(msg);
        }

        public static void Debug(string msg)
        {
            Logger currentClassLogger = LogManager.GetCurrentClassLogger();
            currentClassLogger.Debug(msg);
        }

        public static void Debug(string msg, string name)
        {
            Logger logger = LogManager.GetLogger(name);
            logger.Debug(msg);
        }
    }
}
