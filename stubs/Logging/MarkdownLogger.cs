// Replacement for Walterlv.Logging and Walterlv.Logging.Markdown, which NuGet here does not serve.
// It has only what the HTTP services use: a logger whose messages are appended as Markdown list
// lines to an info file, and whose errors go to the error file as well, with the exception.
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Walterlv.Logging
{
    public interface ILogger
    {
        void Message(string text, [CallerMemberName] string callerMemberName = null);

        void Error(Exception exception, string text = null, [CallerMemberName] string callerMemberName = null);
    }
}

namespace Walterlv.Logging.Markdown
{
    public class MarkdownLogger : ILogger
    {
        private readonly object _lock = new();
        private readonly FileInfo _infoLogFile;
        private readonly FileInfo _errorLogFile;
        private readonly string _lineSeparator;

        public MarkdownLogger(FileInfo infoLogFile, FileInfo errorLogFile, string lineSeparator = "\r\n")
        {
            _infoLogFile = infoLogFile;
            _errorLogFile = errorLogFile;
            _lineSeparator = lineSeparator;
        }

        public void Message(string text, [CallerMemberName] string callerMemberName = null) =>
            Append(Line("Message", text, callerMemberName), _infoLogFile);

        public void Error(Exception exception, string text = null, [CallerMemberName] string callerMemberName = null)
        {
            var line = Line("Error", text ?? exception?.Message, callerMemberName) + _lineSeparator +
                "```" + _lineSeparator + exception + _lineSeparator + "```";
            Append(line, _infoLogFile, _errorLogFile);
        }

        private static string Line(string level, string text, string caller) =>
            $"- [{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] **{level}** `{caller}` {text}";

        private void Append(string line, params FileInfo[] files)
        {
            lock (_lock)
            {
                foreach (var file in files) File.AppendAllText(file.FullName, line + _lineSeparator);
            }
        }
    }
}
