/*
 * Configures the global Serilog logger once and wraps its level methods as extension methods on
 * strings and exceptions. The static constructor runs the first time any member here is used, so
 * Log calls made elsewhere before that go to whatever logger was set at the time.
 */
using System;
using System.IO;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace GallaNix.Extensions;
public static class LogExtension
{
    static LogExtension()
    {
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Verbose()
            .WriteTo.File(Directory.GetCurrentDirectory() + $"\\Logs\\Log.txt", LogEventLevel.Verbose,
                outputTemplate: "【{Timestamp:yyyy-MM-dd HH:mm:ss}】【{Level:u3}】【{Message:lj}】{NewLine}{Exception}{NewLine}",
                rollingInterval: RollingInterval.Day,
                retainedFileCountLimit: 31, fileSizeLimitBytes: 1048576L)
            .CreateLogger();
    }
    
    /// <summary>
    /// 记录普通日志
    /// </summary>
    /// <param name="msg"></param>
    public static void LogInfo(this string msg)
    {
        Log.Information(msg);
    }
    
    /// <summary>
    /// debug日志
    /// </summary>
    /// <param name="msg"></param>
    public static void LogDebug(this string msg)
    {
        Log.Debug(msg);
    }

    /// <summary>
    /// warning级别日志
    /// </summary>
    public static void LogWarning(this string msg)
    {
        Log.Warning(msg);
    }

    /// <summary>
    /// 记录错误日志
    /// </summary>
    /// <param name="msg"></param>
    public static void LogError(this string msg)
    {
        Log.Error(msg);
    }
    
    /// <summary>
    /// 记录错误日志
    /// </summary>
    public static void LogError(this Exception ex, string? msg = null)
    {
        // An empty or null msg falls back to the exception's own message; either string is treated
        // as a Serilog message template.
        if (string.IsNullOrEmpty(msg))
        {
            Log.Error(ex,ex.Message);
        }
        else
        {
            Log.Error(ex, msg);
        }
    }
    
    /// <summary>
    /// 记录致命错误日志
    /// </summary>
    public static void LogFatal(this Exception ex,string? msg=null)
    {
        if (string.IsNullOrEmpty(msg))
        {
            Log.Fatal(ex,ex.Message);
        }
        else
        {
            Log.Fatal(ex, msg);
        }
    }
}
