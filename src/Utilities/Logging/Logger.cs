/*
 * Keeps the log file path in shared static state and appends one line per call. Each write holds a
 * single lock, so lines from concurrent callers do not interleave.
 */
namespace Installer.Core.Utilities.Logging;

/// <summary>
/// Appends timestamped lines to one log file; until Prepare is called every call is dropped.
/// </summary>
public static class Logger
{
    private static readonly object WriteLock = new object();
    private static string? _logFilePath;

    public static bool IsLoggerPrepared => _logFilePath != null;

    public static void Prepare(string logFilePath)
    {
        // Calling Prepare again sends later writes to the new file; a null path throws instead.
        _logFilePath = logFilePath ?? throw new ArgumentNullException(nameof(logFilePath));
    }

    public static void Warning(string message)
    {
        Write("WARNING", message);
    }

    public static void Exception(Exception exception, string message)
    {
        Write("EXCEPTION", $"{message} {exception}");
    }

    private static void Write(string level, string message)
    {
        lock (WriteLock) {
            // The path is read under the lock, so a write sees either the old path or the new one.
            if (_logFilePath == null) {
                return;
            }

            // Each line is local time to the millisecond, the level in brackets, then the message;
            // AppendAllText creates the file if it is missing.
            File.AppendAllText(_logFilePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
        }
    }
}
