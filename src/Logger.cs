using System;
using System.IO;

namespace Scales
{
    public static class Logger
    {
        private const string LogFile = "./Log.txt";

        /// <summary>
        /// Appends the exception with its time to the program's log file.
        /// </summary>
        public static void WriteLog(Exception exception)
        {
            File.AppendAllText(LogFile, $"{DateTime.Now}{Environment.NewLine}{exception.ToMessageAndCompleteStacktrace()}{Environment.NewLine}");
        }
    }
}
