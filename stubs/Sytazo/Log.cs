// Stand-in for the Sytazo.IO logging library, which can't be had here: Info and Error lines,
// with the time, go to the standard error stream.
using System;

namespace Sytazo.IO
{
    public static class Log
    {
        public static void Info(string message) => Write("Info", message);

        public static void Error(string message, Exception exception = null) =>
            Write("Error", exception == null ? message : $"{message}{Environment.NewLine}{exception}");

        private static void Write(string level, string message) =>
            Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}");
    }
}
