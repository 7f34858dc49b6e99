// Replacement for the OpenHardwareMonitor sensor library, which NuGet here does not serve. It has
// only the members that TemperatureDetect uses and reads the Linux kernel's hwmon tree: each chip
// folder is one hardware (coretemp and k10temp are the CPU, amdgpu an ATI GPU, nouveau an NVIDIA
// GPU, any other chip a Super I/O chip, sub-hardware of the one mainboard), each tempN_input a
// temperature sensor in °C, named by its tempN_label. The tree's root is the HWMON_ROOT environment
// variable, /sys/class/hwmon when unset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace OpenHardwareMonitor.Hardware
{
    public enum HardwareType
    {
        Mainboard,
        CPU,
        GpuNvidia,
        GpuAti,
        SuperIO,
    }

    public enum SensorType
    {
        Temperature,
    }

    public interface IParameter
    {
    }

    public interface IVisitor
    {
        void VisitComputer(IComputer computer);
        void VisitHardware(IHardware hardware);
        void VisitSensor(ISensor sensor);
        void VisitParameter(IParameter parameter);
    }

    public interface IComputer
    {
        IHardware[] Hardware { get; }
        void Traverse(IVisitor visitor);
    }

    public interface IHardware
    {
        HardwareType HardwareType { get; }
        ISensor[] Sensors { get; }
        IHardware[] SubHardware { get; }
        void Update();
        void Accept(IVisitor visitor);
    }

    public interface ISensor
    {
        SensorType SensorType { get; }
        string Name { get; }
        float? Value { get; }
    }

    public class Computer : IComputer
    {
        public bool MainboardEnabled { get; set; }
        public bool CPUEnabled { get; set; }
        public bool GPUEnabled { get; set; }
        public IHardware[] Hardware { get; private set; } = new IHardware[0];

        /// <summary>Finds the enabled kinds of hardware in the hwmon tree.</summary>
        public void Open()
        {
            var root = Environment.GetEnvironmentVariable("HWMON_ROOT");
            if (string.IsNullOrEmpty(root)) root = "/sys/class/hwmon";
            if (!Directory.Exists(root)) return;
            var chips = Directory.GetDirectories(root).OrderBy(d => d, StringComparer.Ordinal)
                .Select(d => new Chip(d)).ToList();
            var superIo = chips.Where(c => c.HardwareType == HardwareType.SuperIO).ToArray<IHardware>();
            Hardware = chips.Where(Enabled)
                .Concat(MainboardEnabled ? new IHardware[] { new Mainboard(superIo) } : new IHardware[0])
                .ToArray();
        }

        private bool Enabled(Chip chip)
        {
            switch (chip.HardwareType)
            {
                case HardwareType.CPU: return CPUEnabled;
                case HardwareType.SuperIO: return false;
                default: return GPUEnabled;
            }
        }

        public void Accept(IVisitor visitor) => visitor.VisitComputer(this);

        public void Traverse(IVisitor visitor)
        {
            foreach (var hardware in Hardware) hardware.Accept(visitor);
        }
    }

    internal class Chip : IHardware
    {
        private readonly Sensor[] _sensors;

        public Chip(string folder)
        {
            var name = ReadText(Path.Combine(folder, "name"));
            HardwareType = name == "coretemp" || name == "k10temp" ? HardwareType.CPU
                : name == "amdgpu" ? HardwareType.GpuAti
                : name == "nouveau" ? HardwareType.GpuNvidia
                : HardwareType.SuperIO;
            _sensors = Directory.GetFiles(folder, "temp*_input").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new Sensor(f)).ToArray();
        }

        public HardwareType HardwareType { get; }
        public ISensor[] Sensors => _sensors.ToArray<ISensor>();
        public IHardware[] SubHardware { get; } = new IHardware[0];

        /// <summary>Reads every sensor's value again.</summary>
        public void Update()
        {
            foreach (var sensor in _sensors) sensor.Read();
        }

        public void Accept(IVisitor visitor) => visitor.VisitHardware(this);

        internal static string ReadText(string file) => File.Exists(file) ? File.ReadAllText(file).Trim() : null;
    }

    /// <summary>The mainboard: no sensors of its own, its Super I/O chips as sub-hardware.</summary>
    internal class Mainboard : IHardware
    {
        public Mainboard(IHardware[] superIo) => SubHardware = superIo;

        public HardwareType HardwareType => HardwareType.Mainboard;
        public ISensor[] Sensors { get; } = new ISensor[0];
        public IHardware[] SubHardware { get; }

        public void Update() { }

        public void Accept(IVisitor visitor) => visitor.VisitHardware(this);
    }

    internal class Sensor : ISensor
    {
        private readonly string _input;

        public Sensor(string input)
        {
            _input = input;
            var prefix = Path.GetFileName(input).Replace("_input", "");
            Name = Chip.ReadText(input.Replace("_input", "_label")) ?? prefix;
        }

        public SensorType SensorType => SensorType.Temperature;
        public string Name { get; }
        public float? Value { get; private set; }

        /// <summary>The input file holds millidegrees Celsius.</summary>
        public void Read() =>
            Value = int.TryParse(Chip.ReadText(_input), NumberStyles.Integer, CultureInfo.InvariantCulture, out var milli)
                ? milli / 1000f
                : (float?)null;
    }
}
