// Stand-in for the maker's logging library (Dial.Infrastructure.Logging): appends lines to a log file.
using System;
using System.IO;

namespace Dial.Infrastructure.Logging
{
    public interface ILogger
    {
        void Error(string message);
        void Error(Exception exception, string message);
    }

    public class LoggerFactory
    {
        private readonly string _logFilePath;

        public LoggerFactory(string logFilePath)
        {
            _logFilePath = logFilePath;
        }

        public ILogger CreateForType<T>()
        {
            return new FileLogger(_logFilePath, typeof(T).Name);
        }
    }

    public class FileLogger : ILogger
    {
        private static readonly object WriteLock = new object();
        private readonly string _logFilePath;
        private readonly string _source;

        public FileLogger(string logFilePath, string source)
        {
            _logFilePath = logFilePath;
            _source = source;
        }

        public void Error(string message)
        {
            lock (WriteLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_logFilePath));
                File.AppendAllText(_logFilePath, DateTime.Now.ToString("s") + " ERROR " + _source + ": " + message + Environment.NewLine);
            }
        }

        public void Error(Exception exception, string message)
        {
            Error(message + " " + exception);
        }
    }
}
