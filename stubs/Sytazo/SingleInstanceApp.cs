// Stand-in for Sytazo.Windows, which can't be had here: the WPF application of a program that
// runs once, whose later starts hand their command lines to it (OtherInstanceStartedUp), and the
// parser of such command lines ("--name value ...").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Sytazo.Windows
{
    public class SingleInstanceApp : Application
    {
        public event EventHandler<OtherInstanceStartedUpEventArgs> OtherInstanceStartedUp;

        /// <summary>Hands the command line of a later start to the running instance.</summary>
        protected virtual void OnOtherInstanceStartedUp(string[] commandLineArgs) =>
            OtherInstanceStartedUp?.Invoke(this, new OtherInstanceStartedUpEventArgs(commandLineArgs));
    }

    public class OtherInstanceStartedUpEventArgs : EventArgs
    {
        public OtherInstanceStartedUpEventArgs(string[] commandLineArgs) => CommandLineArgs = commandLineArgs;

        public string[] CommandLineArgs { get; }
    }

    /// <summary>Reads "--name value value ..." groups from a command line.</summary>
    public class StartArgsParser
    {
        private readonly Dictionary<string, StartArg> _args = new Dictionary<string, StartArg>();

        public StartArgsParser(IEnumerable<string> args)
        {
            StartArg current = null;
            foreach (var arg in args ?? Enumerable.Empty<string>())
            {
                if (arg.StartsWith("-"))
                    _args[arg] = current = new StartArg();
                else
                    current?.Values.Enqueue(arg);
            }
        }

        public bool HasInner(string name) => _args.ContainsKey(name);

        public StartArg GetInner(string name) => _args.TryGetValue(name, out var arg) ? arg : new StartArg();
    }

    public class StartArg
    {
        internal Queue<string> Values { get; } = new Queue<string>();

        /// <summary>The next value of the argument, or null when it has none left.</summary>
        public object Take() => Values.Count > 0 ? Values.Dequeue() : null;
    }
}
