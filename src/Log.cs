/*
 * Static logger that sends messages to Consolation's Console.AddLog. The Debug, Info and Error
 * overloads build the message text and pass it with a level to WriteLog. WriteLog drops anything
 * below logLevel, builds the line in one shared static StringBuilder, forwards it as LogType.Log
 * or LogType.Error, and then clears the buffer for the next call.
 */
using System.Text;

using UnityEngine;

using Consolation;



/// <summary>
/// log类，替换unity原生的Log系统
/// </summary>
public class Log
{
    /// <summary>
    /// 日志信息
    /// </summary>
    public static StringBuilder sLogMessage;

    public static string logIgnoreModule = string.Empty;

    public static string deviceName = string.Empty;

    /// <summary>
    /// 开启的日志等级，低于该等级的都不会被输出
    /// </summary>
    public static int logLevel;

    /// <summary>
    /// With arguments, the format string is expanded. With none, it is logged verbatim, so braces
    /// need no escaping in an argument-less call.
    /// </summary>
    public static void Debug(string format, params object[] args)
    {
        string message = format;
        if (args.Length > 0)
        {
            try
            {
                message = string.Format(format, args);
            }
            catch(System.Exception ex)
            {
                // A bad format, such as Debug("{1}", x) with a single argument, throws
                // FormatException. In that case the exception's stack trace is logged at Error
                // level and the Debug message is not logged at all.
                message = ex.StackTrace;
                WriteLog(LogLevel.Error, message);
                return;
            }
        }
        WriteLog(LogLevel.Debug, message);
    }

    public static void Debug(string message)
    {
        WriteLog(LogLevel.Debug, message);
    }

    public static void Debug(string message, MonoBehaviour theObject)
    {
        WriteLog(LogLevel.Debug, message, theObject);
    }

    public static void Info(string message)
    {
        WriteLog(LogLevel.Info, message);
    }

    public static void Info(string format, params object[] args)
    {
        string message = format;
        if (args.Length > 0)
        {
            try
            {
                // This formatting step follows the same rules as Debug: a format failure logs its
                // stack trace as an Error and then returns.
                message = string.Format(format, args);
            }
            catch (System.Exception ex)
            {
                message = ex.StackTrace;
                WriteLog(LogLevel.Error, message);
                return;
            }
        }
        WriteLog(LogLevel.Info, message);
    }

    public static void Info(string message, MonoBehaviour theObject)
    {
        WriteLog(LogLevel.Info, message, theObject);
    }

    public static void Error(string message)
    {
        WriteLog(LogLevel.Error, message);
    }

    public static void Error(string message, MonoBehaviour theObject)
    {
        WriteLog(LogLevel.Error, message, theObject);
    }

    public static void Error(string format, params object[] args)
    {
        string message = format;
        if (args.Length > 0)
        {
            try
            {
                // This formatting step follows the same rules as Debug, and a format failure is
                // also reported at Error level.
                message = string.Format(format, args);
            }
            catch (System.Exception ex)
            {
                message = ex.StackTrace;
                WriteLog(LogLevel.Error, message);
                return;
            }
        }
        WriteLog(LogLevel.Error, message);
    }

    private static void WriteLog(int level, string message)
    {
        WriteLog(level, message, null);
    }

    private static void WriteLog(int level, string message, MonoBehaviour theObject)
    {
        // Levels are ordered ints from LogLevel. With logLevel = LogLevel.Info (2), a Debug call
        // (1) returns here and an Error call (4) passes. The default of 0 (All) lets every level
        // through.
        if (level < logLevel) { return; }
        // The builder is created on the first message that passes the level check, with 1024
        // characters reserved.
        if (sLogMessage == null)
        {
            sLogMessage = new StringBuilder();
            sLogMessage.Capacity = 1024;
        }
        // The text passed on is the message followed by a newline and a NUL character.
        sLogMessage.Append(message);
        sLogMessage.Append('\n');
        sLogMessage.Append('\0');

        // Debug and Info go out as LogType.Log, and Error and Fatal go out as LogType.Error. A
        // level value such as 3 matches no case and is not forwarded, but the buffer is still
        // cleared.
        switch (level)
        {
            case LogLevel.Debug:
            case LogLevel.Info:
                Console.AddLog(sLogMessage.ToString(), string.Empty, LogType.Log);
                break;
            case LogLevel.Error:
            case LogLevel.Fatal:
                Console.AddLog(sLogMessage.ToString(), string.Empty, LogType.Error);
                break;
        }
        // Setting Length to zero empties the buffer but keeps its capacity for reuse.
        sLogMessage.Length = 0;
    }
}

/// <summary>
/// The levels are plain ints so they compare directly with logLevel. No level is defined for 3. Off
/// (6) is above every level passed to WriteLog, so setting logLevel to Off silences all output.
/// </summary>
public class LogLevel
{
    public const int All = 0;
    public const int Debug = 1;
    public const int Info = 2;
    public const int Error = 4;
    public const int Fatal = 5;
    public const int Off = 6;
}
