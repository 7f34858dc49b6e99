using System;
using System.Collections.Generic;
using System.Threading;
using SOLLEVO.InfoCollection;
using SOLLEVO.InfoCollection.Environments;

namespace InfoCollection.Example
{
    /// <summary>
    /// The calls that a host application makes. It runs on Windows: the common properties that
    /// every upload carries come from WMI and user32.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            Info.Init(new CollectionInitInfo
            {
                MyouAppId = "example-myou",
                FridayAppId = "example-friday",
                SundayAuthAppId = "example-sunday",
                SundayAuthAppSecret = "example-secret",
                CommitThreshold = 2,
            });
            Info.IsEnable = true;
            Console.WriteLine($"IsEnable: {Info.IsEnable}");

            Info.ReportEvent("example_start");
            Info.ReportEvent("example_click", new Dictionary<string, string> { { "button", "ok" } });
            Info.ReportError(new ExceptionReport { Exception = new InvalidOperationException("example"), Context = "Main" });
            Info.ReportEvent("example_pending");
            Info.ReportImmediate();

            Info.ReportEvent("example_cached");
            Info.CacheData();
            Info.FlushCacheData();

            // Uploads run on background threads; give them a moment before the process ends.
            Thread.Sleep(3000);
            Console.WriteLine("Reported events, an error and a cached batch.");
        }
    }
}
