using System.Collections.Generic;
using System.Linq;

namespace HardwareInfo.Business.Common
{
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
