/*
 * Forwards debug, error and info messages to one log4net logger named "MyLog". Every call is
 * serialized through a single shared lock, so only one thread writes through this class at a time.
 */
using log4net;

namespace EvleRen.Common
{
    public static class LogHelper
    {
        private static readonly ILog log = LogManager.GetLogger("MyLog");

        private static readonly object obj = new object();

        public static void Debug(string info)
        {
            lock (obj)
            {
                log.Debug(info);
            }
        }

        public static void Error(string info)
        {
            lock (obj)
            {
                log.Error(info);
            }
        }

        public static void Info(string info)
        {
            lock (obj)
            {
                log.Info(info);
            }
        }
    }
}
