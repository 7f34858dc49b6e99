/*
 * Builds folders shaped like hwmon under the temp directory, runs TemperatureDetect.exe under mono
 * with HWMON_ROOT pointing there, and compares its printed JSON.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// Runs the program under Mono, pointed at an hwmon tree made for the test, and reads what it prints.
/// </summary>
public class ProgramTests
{
    /// <summary>
    /// Sensors come as label and value pairs; pair i/2 becomes temp1, temp2 and so on, and a null
    /// label writes no label file.
    /// </summary>
    private static string MakeChip(string root, string folder, string name, params string[] sensors)
    {
        var chip = Directory.CreateDirectory(Path.Combine(root, folder)).FullName;
        File.WriteAllText(Path.Combine(chip, "name"), name + "\n");
        for (var i = 0; i < sensors.Length; i += 2)
        {
            File.WriteAllText(Path.Combine(chip, $"temp{i / 2 + 1}_input"), sensors[i + 1] + "\n");
            if (sensors[i] != null) File.WriteAllText(Path.Combine(chip, $"temp{i / 2 + 1}_label"), sensors[i]);
        }
        return chip;
    }

    private static string Run(string root)
    {
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TemperatureDetect.exe");
        var start = new ProcessStartInfo("mono", $"\"{exe}\"") { UseShellExecute = false, RedirectStandardOutput = true };
        start.EnvironmentVariables["HWMON_ROOT"] = root;
        using (var process = Process.Start(start))
        {
            // Reads all output before WaitForExit so a full output pipe can't stall the child.
            var output = process.StandardOutput.ReadToEnd().Trim();
            process.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void PrintsCpuPackageGpuAndBoardTemperatures()
    {
        var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        MakeChip(root, "hwmon0", "coretemp", "Core 0", "39000", "Package id 0", "45000");
        MakeChip(root, "hwmon1", "amdgpu", "edge", "52500");
        MakeChip(root, "hwmon2", "nct6775", null, "31000"); // a Super I/O chip: the mainboard's sub-hardware
        // Values are in thousandths of a degree: 45000 prints as 45 and 52500 as 52.5; the CPU
        // reading is the package sensor, not Core 0.
        Assert.Equal("{\"PC_CPUTEMP\":\"45 ℃\",\"PC_DCTEMP\":\"52.5 ℃\",\"PC_BOARDTEMP\":\"31 ℃\"}", Run(root));
        Directory.Delete(root, true);
    }

    [Fact]
    public void NoSensorsPrintsEmptyMap() =>
        Assert.Equal("{}", Run(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))));
}
