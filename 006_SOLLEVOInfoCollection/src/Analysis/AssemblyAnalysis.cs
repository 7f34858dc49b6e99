/*
 * Reads the entry assembly's name and version and the runtime version. The app version prefers the
 * file version resource and falls back to the assembly version when that is null.
 */
namespace SOLLEVO.InfoCollection.Analysis
{
    using System.Diagnostics;
    using System.Reflection;

    internal static class AssemblyAnalysis
    {
        public static string GetAppName()
        {
            return Assembly.GetEntryAssembly().GetName().Name;
        }

        public static string GetAppVersion()
        {
            // The file version can differ from the assembly version, so the assembly version is
            // used only when the file carries no file version.
            return FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion ?? Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        public static string GetSdkVersion()
        {
            return global::System.Environment.Version.ToString();
        }
    }
}
