/*
 * Adapts Caliburn.Micro's ILog to log4net, so each framework logger writes through a log4net
 * logger named after the type that asked for it. Info and Warn pass the format and arguments
 * through unchanged.
 */
using System;
using log4net;

namespace PelraLia.Eam.ConfigTool.Logging
{
    public class Log4NetLogger : Caliburn.Micro.ILog
    {
        private ILog Log { get; set; }

        public Log4NetLogger(Type type)
        {
            Log = LogManager.GetLogger(type);
        }

        public void Error(Exception exception)
        {
            Log.Error(exception);
        }

        public void Info(string format, params object[] args)
        {
            Log.InfoFormat(format, args);
        }

        public void Warn(string format, params object[] args)
        {
            Log.WarnFormat(format, args);
        }
    }
}
