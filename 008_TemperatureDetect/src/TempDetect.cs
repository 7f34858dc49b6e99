/*
 * Reads CPU, GPU and mainboard temperatures through OpenHardwareMonitor and publishes them as a
 * string dictionary. The static constructor opens the Computer, runs UpdateVisitor over it, and
 * takes one reading. It then starts a one-second timer that rebuilds the dictionary. Each pass
 * builds a new dictionary and swaps it in whole.
 */
using OpenHardwareMonitor.Hardware;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace TemperatureDetect
{
	public static class TempDetect
	{
		private static readonly Computer Computer;

		static TempDetect()
		{
			UpdateVisitor visitor = new UpdateVisitor();
			Computer = new Computer
			{
				MainboardEnabled = true,
				CPUEnabled = true,
				GPUEnabled = true,
			};
			Computer.Open();
			Computer.Accept(visitor);
			// This synchronous first read fills CpuTemperatureDict before any caller can see it,
			// since the timer's first tick comes a second later.
			GetTemperatureInner();
			GetCpuTemperature();
		}

		public static Dictionary<string, string> CpuTemperatureDict { get; set; }

		private static void GetCpuTemperature()
		{
			Timer t = new Timer
			{
				Enabled = true,
				Interval = 1000,
			};
			// Elapsed runs on a thread-pool thread, so refreshes happen in the background every
			// 1000 ms.
			t.Elapsed += delegate
			{
				GetTemperatureInner();
			};
		}

		private static void GetTemperatureInner()
		{
			var cpuDict = new Dictionary<string, string>();
			foreach (IHardware hardware in Computer.Hardware)
			{
				hardware.Update();
				if (hardware.HardwareType == HardwareType.CPU)
				{
					foreach (var sensor in hardware.Sensors)
					{
						// Only sensors whose name contains "Package" count; if several match, the
						// last one wins.
						if (sensor.SensorType != SensorType.Temperature || !sensor.Name.Contains("Package")) continue;
						// A null Value interpolates as empty, giving just " ℃".
						cpuDict["PC_CPUTEMP"] = $"{sensor.Value} ℃";
					}
				}
				else if (hardware.HardwareType == HardwareType.GpuAti || hardware.HardwareType == HardwareType.GpuNvidia)
				{
					foreach (var sensor in hardware.Sensors)
					{
						if (sensor.SensorType != SensorType.Temperature) continue;
						// Every GPU temperature sensor writes the same key, so the last sensor of
						// the last GPU is kept.
						cpuDict["PC_DCTEMP"] = $"{sensor.Value} ℃";
					}
				}
				else if (hardware.HardwareType == HardwareType.Mainboard)
				{
					// Board sensors usually sit on sub-hardware (the Super I/O chip), which is
					// updated and scanned as well.
					foreach (IHardware subHardware in hardware.SubHardware) subHardware.Update();
					foreach (var sensor in hardware.Sensors.Concat(hardware.SubHardware.SelectMany(s => s.Sensors)))
					{
						if (sensor.SensorType != SensorType.Temperature) continue;
						cpuDict["PC_BOARDTEMP"] = $"{sensor.Value} ℃";
					}
				}
			}
			// A missing hardware type simply leaves its key absent.
			CpuTemperatureDict = cpuDict;
		}

	}

	/// <summary>
	/// Updates each hardware node and recurses into its sub-hardware; sensors and parameters are
	/// ignored.
	/// </summary>
	public class UpdateVisitor : IVisitor
	{
		public void VisitComputer(IComputer computer)
		{
			computer.Traverse(this);
		}

		public void VisitHardware(IHardware hardware)
		{
			hardware.Update();
			foreach (IHardware subHardware in hardware.SubHardware) subHardware.Accept(this);
		}

		public void VisitSensor(ISensor sensor) { }

		public void VisitParameter(IParameter parameter) { }
	}
}
