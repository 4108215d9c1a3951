/*
 * Static wrapper around one NLog logger named after this class; the two-argument form logs the
 * message and the value separated by a space.
 */
using System;

namespace OrnamentWord {
	public class LoggerClass {
		private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

		public static void NLogInfo(String message) {
			Logger.Info( message );
		}

		public static void NLogInfo( String message, Object value ) {
			Logger.Info( message + " " + value );
		}

		public static void NLogFatal(String message) {
			Logger.Fatal( message );
		}
	}
}
