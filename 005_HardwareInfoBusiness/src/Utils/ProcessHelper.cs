using System.Linq;
using Application = System.Windows.Forms.Application;

namespace HardwareInfo.Utils
{
    public static class ProcessHelper
    {
        private const string AppManager = @"SOFTWARE\SOLLEVO\AppManager";

        /// <summary>
        /// Starts the app registered for the package under AppManager with the action, the pair key
        /// when a reply is wanted (isBack), the parameters, and this program's path to answer to.
        /// Nothing starts when the package has no entry.
        /// </summary>
        public static void PStartWithParams(string package, string action, string pairKey, bool isBack, params string[] parameters)
        {
            var path = RegistryHelper.HklmRead(package, AppManager);
            if (string.IsNullOrEmpty(path)) return;
            var args = $"--action {action}";
            if (isBack) args += $" --pairkey {pairKey}";
            if (parameters.Length > 0) args += " --params " + string.Join(" ", parameters.Select(p => $@"""{p}"""));
            CommonSetup.TryToOpenProcess(path, $@"{args} --path ""{Application.ExecutablePath}""");
        }
    }
}
