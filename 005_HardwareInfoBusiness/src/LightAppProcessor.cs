/*
 * Starts the installed screenshot tool, whose launch target is read by package name under the
 * AppManager registry path. If nothing is found, it logs and returns without starting anything.
 */
using HardwareInfo.Utils;
using Sytazo.IO;

namespace HardwareInfo.Business
{
    public static class LightAppProcessor
    {
        // 截图小工具包名
        private const string Crop = "com.sytazo.sollevo.appwidget.crop";
        // 安装包注册表路径
        private const string AppManager = @"SOFTWARE\SOLLEVO\AppManager";

        public static void OpenScreenShotApp()
        {
            var processName = RegistryHelper.HklmRead(Crop, AppManager);
            if (string.IsNullOrEmpty(processName))
            {
                Log.Info("机器上未安装截图小工具,直接返回");
                return;
            }

            CommonSetup.TryToOpenProcess(processName, "open lightapp-capture-screen");
        }
    }
}
