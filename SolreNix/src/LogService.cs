/*
 * Keeps one process-wide logger that stores every entry in order and forwards it to registered
 * views. Each public entry point holds one lock only long enough to update either the buffer or
 * the view list and copy the other, then calls views outside it. Because of this pairing, each
 * entry reaches each registration once: either through the replay snapshot taken at registration
 * or through the live view copy, never both.
 */
using System;
using System.Collections.Generic;

namespace SolreNix
{
    public sealed class LogService : ILogService
    {
        /// <summary>
        /// Holds every entry ever logged. Nothing here removes entries, so each new view can be
        /// replayed the full history.
        /// </summary>
        private List<LogTO> LogBuffer;
        private List<ILogView> ViewList;
        private readonly object _logLock = new object();
        private LogService()
        {
            ViewList = new List<ILogView>();
            LogBuffer = new List<LogTO>();
        }
        /// <summary>
        /// Volatile so that the double-checked read in Instance never sees the reference before
        /// construction is published.
        /// </summary>
        private static volatile LogService _instance;
        private static object _syncRoot = new Object();

        public static LogService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new LogService();
                    }
                }

                return _instance;
            }
        }
        
        public void RegisterView(ILogView view)
        {
            List<LogTO> earlier;
            // Registering the same view twice makes it receive every entry twice. A null view is
            // stored but skipped by LogToView.
            lock (_logLock)
            {
                ViewList.Add(view);
                earlier = new List<LogTO>(LogBuffer);
            }
            // Replays every earlier entry to the new view only, in logging order, so late views
            // start complete. Views are called outside the lock, as a view may wait for a thread
            // that logs in turn.
            FlushBuffertoView(view, earlier);
        }

        public void Log(LogType logType, string message)
        {
            // Messages logged without a level are recorded as INFO.
            Log(logType,message,LogLevel.INFO);
        }

        public void Log(LogType logType, string message, LogLevel logLevel)
        {
            Log(new LogTO(logType, message, logLevel)); 
        }

        /// <summary>
        /// Central Logging
        /// </summary>
        private void Log(LogTO logTO)
        {
           
            List<ILogView> views;
            lock (_logLock)
            {
                LogBuffer.Add(logTO);
                views = new List<ILogView>(ViewList);
            }
            LogToAllView(views, logTO);

        }

        private void LogToAllView(List<ILogView> views, LogTO logTO)
        {
            if (views != null)
            {
                foreach (var element in views)
                {
                    LogToView(element, logTO);
                }
            }
        }

        private void LogToView(ILogView view, LogTO logTO)
        {
            if (view != null)
            {
                view.WriteLog(logTO.LogType,logTO.Message,logTO.LogLevel);
            }
        }

        private void FlushBuffertoView(ILogView view, List<LogTO> entries)
        {

            if (entries != null && view != null)
            {
                foreach (var element in entries)
                {
                    LogToView(view, element);
                }
            }
        }

    }

    /// <summary>
    /// Plain mutable record of one entry. The buffer keeps these objects themselves, so changing a
    /// property after logging alters what later replays show.
    /// </summary>
    public class LogTO
    {

        public LogTO() { }
        public LogTO(LogType logType, string message,LogLevel logLevel)
        {
            LogType = logType;
            Message = message;
            LogLevel = logLevel;
        }
        public LogType LogType { get;set; }
        public string Message { get; set; }
        public LogLevel LogLevel { get; set; }


    }

}
