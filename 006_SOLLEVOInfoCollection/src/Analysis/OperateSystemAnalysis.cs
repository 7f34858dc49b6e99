/*
 * Reports the installed UI culture name, such as "zh-CN", and the OS version string from
 * Environment.OSVersion.
 */
namespace SOLLEVO.InfoCollection.Analysis
{
    using System.Globalization;

    internal static class OperateSystemAnalysis
    {
        internal static string GetOsLanguage()
        {
            return CultureInfo.InstalledUICulture.Name;
        }

        internal static string GetOsVersion()
        {
            return global::System.Environment.OSVersion.ToString();
        }
    }
}
