// Replacement for dotnetCampus.CommandLine, which NuGet here does not serve. It has only what the
// HTTP services use: CommandLine.Parse(args).As<T>() fills the properties that carry an
// [Option(shortName, longName)] from "-a value" or "--Address value" (long names in any case).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace dotnetCampus.Cli
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OptionAttribute : Attribute
    {
        public OptionAttribute(char shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
        }

        public char ShortName { get; }

        public string LongName { get; }
    }

    public sealed class CommandLine
    {
        private readonly Dictionary<string, string> _values = new(StringComparer.Ordinal);

        private CommandLine(string[] args)
        {
            for (var i = 0; i < args.Length; i++)
            {
                if (!args[i].StartsWith('-')) continue;
                var name = args[i].StartsWith("--") ? "--" + args[i][2..].ToLowerInvariant() : args[i];
                _values[name] = i + 1 < args.Length && !args[i + 1].StartsWith('-') ? args[++i] : "true";
            }
        }

        public static CommandLine Parse(string[] args) => new(args ?? Array.Empty<string>());

        public T As<T>() where T : new()
        {
            var options = new T();
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var option = property.GetCustomAttribute<OptionAttribute>();
                if (option == null) continue;
                if (!_values.TryGetValue("-" + option.ShortName, out var value) &&
                    !_values.TryGetValue("--" + option.LongName.ToLowerInvariant(), out value)) continue;
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(options, Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture));
            }
            return options;
        }
    }
}
