using System;
using System.IO;
using System.Threading;

namespace com.Quabenor.Common.Debugging.Logging
{
    public enum LogLevel
    {
        None,
        Error,
        Verbose,
        ALL
    }

    /// <summary>
    /// The program's log: one text file, a line an entry, written by every thread.
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();
        private static StreamWriter _writer;
        private static LogLevel _level = LogLevel.ALL;

        public static bool IncludeThreadInfoInLog { get; set; }

        public static string LogFile { get; private set; }

        public static void InitializeLogger(string logFile, LogLevel level)
        {
            InitializeLogger(logFile, level, null, null);
        }

        public static void InitializeLogger(string logFile, LogLevel level, string header, string footer)
        {
            lock (_lock)
            {
                ShutDownLogger();
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(logFile)));
                _writer = new StreamWriter(logFile, true);
                _writer.AutoFlush = true;
                _level = level;
                LogFile = logFile;
                if (header != null)
                    _writer.WriteLine(header);
                _footer = footer;
            }
        }

        private static string _footer;

        public static void ShutDownLogger()
        {
            lock (_lock)
            {
                if (_writer == null)
                    return;
                if (_footer != null)
                    _writer.WriteLine(_footer);
                _writer.Dispose();
                _writer = null;
            }
        }

        public static void LogCategory(string message, string category)
        {
            if (_level >= LogLevel.Verbose)
                Write(category, message);
        }

        public static void LogError(string message)
        {
            if (_level >= LogLevel.Error)
                Write("ERROR", message);
        }

        public static void LogError(Exception e)
        {
            LogError(e == null ? "(null exception)" : e.ToString());
        }

        private static void Write(string category, string message)
        {
            lock (_lock)
            {
                if (_writer == null)
                    return;
                string thread = IncludeThreadInfoInLog
                    ? String.Format(" [{0}:{1}]", Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.Name)
                    : String.Empty;
                _writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff}{1} {2}: {3}", DateTime.Now, thread, category, message);
            }
        }
    }
}
