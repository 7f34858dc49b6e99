/*
 * Writes values under the UserExperience registry key and checks what ConfigManager reads from
 * them, then sends real HTTP requests through HttpCollectionRequest to an HttpListener on a
 * loopback port. Dispose deletes both registry values, so each test starts with neither set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Win32;
using SOLLEVO.InfoCollection.Extensions;
using Xunit;

/// <summary>
/// The report switch and the addresses come from HKLM\SOFTWARE\Common\UserExperience, which Mono
/// keeps; UrlList always points at this machine, so nothing is sent to an address the code names.
/// </summary>
public class ConfigTests : IDisposable
{
    private const string UserExperience = @"SOFTWARE\Common\UserExperience";

    /// <summary>
    /// A null value deletes the entry; DeleteValue with false doesn't throw when it is absent.
    /// </summary>
    private static void Set(string name, string value)
    {
        using (var key = Registry.LocalMachine.CreateSubKey(UserExperience))
        {
            if (value == null) key.DeleteValue(name, false);
            else key.SetValue(name, value);
        }
    }

    /// <summary>
    /// Port 0 lets the system pick a free port; the listener is stopped at once so the port can be
    /// used again.
    /// </summary>
    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public void Dispose()
    {
        Set("Enabled", null);
        Set("UrlList", null);
    }

    [Fact]
    public void SwitchIsOnUnlessTurnedOff()
    {
        // An absent switch reads as on; only "0" turns it off.
        Set("Enabled", null);
        Assert.True(ConfigManager.GetCanReport());
        Set("Enabled", "0");
        Assert.False(ConfigManager.GetCanReport());
        Set("Enabled", "1");
        Assert.True(ConfigManager.GetCanReport());
    }

    [Fact]
    public void AddressesComeFromUrlList()
    {
        // The sunday address is built as base, app name, then "bug": "/sunday" with "app1" gives
        // "/sunday/app1/bug".
        Set("UrlList", "{\"friday\":\"http://127.0.0.1:1/friday\",\"sunday\":\"http://127.0.0.1:1/sunday\"}");
        Assert.Equal("http://127.0.0.1:1/friday", ConfigManager.GetFridayReportAddress());
        Assert.Equal("http://127.0.0.1:1/sunday/app1/bug", ConfigManager.GetSundayReportAddress("app1"));
    }

    [Fact]
    public void EmptyUrlListGivesTheDefaults()
    {
        // An empty UrlList gives the built-in addresses, and an empty app name is refused with
        // ArgumentException.
        Set("UrlList", "");
        Assert.Equal("http://analytics.example/friday/agent/api/app/v2/report", ConfigManager.GetFridayReportAddress());
        Assert.Equal("https://bugs.example/bugly/api/v3/app1/bug", ConfigManager.GetSundayReportAddress("app1"));
        Assert.Throws<ArgumentException>(() => ConfigManager.GetSundayReportAddress(""));
    }

    [Fact]
    public async Task PostAndGetReachTheListener()
    {
        var port = FreePort();
        using (var listener = new HttpListener())
        {
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var request = new HttpCollectionRequest($"http://127.0.0.1:{port}/report", "application/json");
            // PostCommit blocks until the listener answers, so it runs on another task while the
            // test reads the request.
            var post = Task.Run(() => request.PostCommit("{\"a\":1}", new Dictionary<string, string> { { "x-auth-app", "app1" } }));
            var context = await listener.GetContextAsync();
            Assert.Equal("POST", context.Request.HttpMethod);
            Assert.Equal("application/json", context.Request.ContentType);
            Assert.Equal("app1", context.Request.Headers["x-auth-app"]);
            Assert.Equal("{\"a\":1}", new StreamReader(context.Request.InputStream).ReadToEnd());
            // Disposing the writer closes the response stream, which ends the response so
            // PostCommit can return "ok".
            using (var writer = new StreamWriter(context.Response.OutputStream)) writer.Write("ok");
            Assert.Equal("ok", await post);

            // The same request object is reused for the GET.
            var get = Task.Run(() => request.GetCommit());
            context = await listener.GetContextAsync();
            Assert.Equal("GET", context.Request.HttpMethod);
            using (var writer = new StreamWriter(context.Response.OutputStream)) writer.Write("{\"code\":200}");
            Assert.Equal("{\"code\":200}", await get);
        }
    }

    [Fact]
    public void UnreachableServerGivesEmptyAnswer()
    {
        // Nothing listens on the free port, so both calls must give an empty string rather than
        // throw.
        var port = FreePort();
        var request = new HttpCollectionRequest($"http://127.0.0.1:{port}/", "application/json");
        Assert.Equal(string.Empty, request.PostCommit("{}", new Dictionary<string, string>()));
        Assert.Equal(string.Empty, request.GetCommit());
    }
}
