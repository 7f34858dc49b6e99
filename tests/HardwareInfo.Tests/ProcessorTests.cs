/*
 * Each test registers the script record-start.sh as the program path of a package, calls the code
 * that starts that package, and reads the file the script writes to check the arguments it got.
 * The expected text shows the script's name followed by each argument in brackets. Every test
 * instance has its own record file, and Dispose removes the registry values it set and the files
 * it made.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using HardwareInfo.Business;
using HardwareInfo.Business.Common;
using HardwareInfo.Utils;
using Microsoft.Win32;
using Xunit;

/// <summary>
/// Registers the recording stand-in app for the packages under HKLM AppManager (Mono keeps the
/// registry) and checks the command line it was started with.
/// </summary>
public class ProcessorTests : IDisposable
{
    private const string AppManager = @"SOFTWARE\SOLLEVO\AppManager";
    /// <summary>
    /// A new GUID per instance keeps tests from reading each other's record, since xUnit makes a
    /// fresh instance for each test.
    /// </summary>
    private readonly string _record = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
    private readonly string _app = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "record-start.sh");

    public ProcessorTests()
    {
        // Started processes inherit this variable, which tells the script where to write.
        Environment.SetEnvironmentVariable("RECORD_FILE", _record);
        // Marks the script executable so it can be started by path.
        Process.Start("chmod", $"+x \"{_app}\"").WaitForExit();
    }

    private readonly List<string> _registered = new List<string>();

    /// <summary>
    /// A null path deletes the value so the package has no entry; the name is still kept for
    /// Dispose, and DeleteValue with false doesn't throw when the value is absent.
    /// </summary>
    private void Register(string package, string path)
    {
        _registered.Add(package);
        using (var key = Registry.LocalMachine.CreateSubKey(AppManager))
        {
            if (path == null) key.DeleteValue(package, false);
            else key.SetValue(package, path);
        }
    }

    private string Recorded()
    {
        // Polls up to 50 times at 100 ms, about 5 s, then waits 100 ms more so the script can
        // finish writing; gives null if the file never appears.
        for (var i = 0; i < 50 && !File.Exists(_record); i++) Thread.Sleep(100);
        Thread.Sleep(100);
        return File.Exists(_record) ? File.ReadAllText(_record).Trim() : null;
    }

    public void Dispose()
    {
        using (var key = Registry.LocalMachine.CreateSubKey(AppManager))
        {
            foreach (var package in _registered) key.DeleteValue(package, false);
        }
        File.Delete(_record);
        if (Directory.Exists(_record + ".d")) Directory.Delete(_record + ".d", true);
    }

    [Fact]
    public void WritingBoardIsAskedForItsState()
    {
        Register("com.sytazo.sollevo.writing", _app);
        WritingboardProcessor.SendMsgToWritingBoard();
        // StartsWith leaves the value after -path unchecked.
        Assert.StartsWith("record-start.sh [-checkstate] [-path] [", Recorded());
    }

    [Fact]
    public void ScreenshotToolOpens()
    {
        Register("com.sytazo.sollevo.appwidget.crop", _app);
        LightAppProcessor.OpenScreenShotApp();
        Assert.Equal("record-start.sh [open] [lightapp-capture-screen]", Recorded());
    }

    [Fact]
    public void PackageWithoutEntryStartsNothing()
    {
        Register("com.sytazo.sollevo.appwidget.crop", null);
        Register("com.sytazo.sollevo.writing", null);
        LightAppProcessor.OpenScreenShotApp();
        WritingboardProcessor.SendMsgToWritingBoard();
        // A fixed wait, as nothing will appear if nothing is started.
        Thread.Sleep(500);
        Assert.False(File.Exists(_record));
    }

    [Fact]
    public void RoundUpGoesToRunningScreenMirror()
    {
        Register("com.sytazo.sollevo.screenmirror", _app);
        // A copy of sleep named ScreenMirror keeps a process of that name running for 30 s while
        // RoundUp runs; finally kills it so it doesn't outlive the test.
        var mirror = Path.Combine(Directory.CreateDirectory(_record + ".d").FullName, "ScreenMirror");
        File.Copy("/bin/sleep", mirror, true);
        using (var process = Process.Start(mirror, "30"))
        {
            try
            {
                Sp05Pen.RoundUp();
                Assert.StartsWith("record-start.sh [-click] [r] [-path] [", Recorded());
            }
            finally
            {
                process.Kill();
            }
        }
    }

    [Fact]
    public void PairKeyRequestCarriesKeyAndParameters()
    {
        Register("com.sytazo.sollevo.writing.mark", _app);
        // The expected text fixes the order: action, pair key, parameters, then path.
        ProcessHelper.PStartWithParams("com.sytazo.sollevo.writing.mark", "export", "k1", true, "save");
        Assert.StartsWith("record-start.sh [--action] [export] [--pairkey] [k1] [--params] [save] [--path] [", Recorded());
    }

    [Fact]
    public void ReplyIsReadByItsPairKey()
    {
        // The parser reads flag and value pairs; GetInner on an absent flag gives an item whose
        // Take returns null.
        var reply = new StartArgsParser(new[] { "--pairkey", "k1", "--result", "true" });
        Assert.True(reply.HasInner("--pairkey"));
        Assert.Equal("k1", (string)reply.GetInner("--pairkey").Take());
        Assert.Equal("true", (string)reply.GetInner("--result").Take());
        Assert.False(new StartArgsParser(new[] { "--result", "true" }).HasInner("--pairkey"));
        Assert.Null(new StartArgsParser(new[] { "--pairkey", "k1" }).GetInner("--result").Take());
    }
}
