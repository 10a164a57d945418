/*
 * Defines the logging contract: a service accepts messages tagged with a type and level and passes
 * each one on to its registered views.
 */
namespace SolreNix
{
    public interface ILogService
    {
        void RegisterView(ILogView view);
        void Log(LogType logType, string message);
        void Log(LogType logType, string message, LogLevel logLevel);
    
    }

    public interface ILogView
    {
        void WriteLog(LogType logType, string message, LogLevel logLevel);
    }

    public enum LogType
    { 
        SYSTEM,
        ANALYSIS
    }

    public enum LogLevel
    { 
        ERROR,
        INFO,
        DEBUG
    }
}
