/*
 * Static wrappers that send messages at Info or Fatal level to a single NLog logger created for
 * this class.
 */
using System;

using System.Windows;
using System.Windows.Controls;


using System.Data.SQLite;

using NLog;

namespace OrnamentWord
{
    public class LoggerClass
    {
        static Logger Logger = LogManager.GetCurrentClassLogger();

        public static void NLogInfo(string message)
        {
            Logger.Info(message);
        }
        public static void NLogInfo(String message , object value)
        {
            // The value is appended after a single space, so ("count", 3) logs "count 3".
            Logger.Info(message + " " + value);
        }

        public static void NLogFatal(string message)
        {
            Logger.Fatal(message);
        }
    }
}
