/*
 * Gathers hardware facts about the local machine as display strings. Sources are network
 * interfaces, GDI device capabilities through P/Invoke, Windows Forms screen bounds, drive info
 * and WMI queries. Each method is independent and shares no state. The WMI-based CPU and graphics
 * methods return "未知" when no instance yields a value.
 */
namespace SOLLEVO.InfoCollection.Analysis
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    internal static class HardwareAnalysis
    {
        private enum DeviceCap
        {
            HORZSIZE = 4,
            VERTSIZE = 6,
        }

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Takes the first interface that reports Up, in enumeration order, and stops there. If
        /// none is up the result is an empty string. PhysicalAddress.ToString gives hex digits with
        /// no separators.
        /// </summary>
        internal static string GetDeviceMAC()
        {
            var mac = string.Empty;
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    mac += nic.GetPhysicalAddress();
                    break;
                }
            }

            return mac;
        }

        /// <summary>
        /// HORZSIZE and VERTSIZE give millimetres, so dividing by 10 gives centimetres. The
        /// diagonal is then divided by 2.54 and truncated to whole inches. For example, 344 by 194
        /// mm gives 34.4 and 19.4 cm, a diagonal of about 39.49 cm, or 15.55 in, returned as
        /// "15inch".
        /// </summary>
        internal static string GetPhysicalScreenSize()
        {
            const int HorzSizeIndex = 4; // 横向物理尺寸
            const int VertSizeIndex = 6; // 纵向物理尺寸
            var g1 = Graphics.FromHwnd(IntPtr.Zero);
            var desktopDc = g1.GetHdc();
            var width = GetDeviceCaps(desktopDc, HorzSizeIndex) / 10.0;
            var height = GetDeviceCaps(desktopDc, VertSizeIndex) / 10.0;
            // The HDC is released before the Graphics object is disposed, which matches the
            // required GetHdc/ReleaseHdc pairing.
            g1.ReleaseHdc(desktopDc);
            g1.Dispose();
            return ((int)(Math.Sqrt((width * width) + (height * height)) / 2.54)) + "inch"; // 获取屏幕尺寸信息
        }

        // 获取屏幕dpi
        internal static string GetScreenDpi()
        {
            // Reads both logical-pixel axes from the screen DC but returns only the horizontal
            // value.
            const int LOGPIXELSX = 88;
            const int LOGPIXELSY = 90;
            var p = default(Point);
            var desktop = GetDC(IntPtr.Zero);
            p.X = GetDeviceCaps(desktop, LOGPIXELSX);
            p.Y = GetDeviceCaps(desktop, LOGPIXELSY);
            // Each GetDC is paired with ReleaseDC so the screen DC is handed back.
            ReleaseDC(IntPtr.Zero, desktop);
            return p.X.ToString();
        }

        internal static string GetScreenResolution()
        {
            var height = Screen.PrimaryScreen.Bounds.Height;
            var width = Screen.PrimaryScreen.Bounds.Width;
            // Gives the primary screen's bounds as width then height, for example "1920*1080".
            return width + "*" + height;
        }

        /// <summary>
        /// Sums TotalSize over drives that are ready and fixed, so removable, network and not-ready
        /// drives are skipped.
        /// </summary>
        internal static string GetHardDriverSize()
        {
            var allHardDriver = DriveInfo.GetDrives();
            var capacity = 0L;
            foreach (var hardDriver in allHardDriver)
            {
                if (hardDriver.IsReady && hardDriver.DriveType == DriveType.Fixed)
                {
                    capacity += hardDriver.TotalSize;
                }
            }

            // Each division is integer division, so the result is truncated to whole GiB. For
            // example, 500,000,000,000 bytes becomes 488281250, then 476837, then 465, giving
            // "465GB".
            return (capacity / 1024L / 1024L / 1024L) + "GB";
        }

        internal static string GetRamSize()
        {
            double ram = 0;
            var cimobject2 = new ManagementClass("Win32_PhysicalMemory");
            var moc2 = cimobject2.GetInstances();
            foreach (var mo2 in moc2)
            {
                // Each module's capacity is converted to GiB and rounded to one decimal before
                // summing. Two 8589934592-byte modules give 8 + 8, so "16GB".
                ram += Math.Round(long.Parse(mo2.Properties["Capacity"].Value.ToString()) / 1024L / 1024L / 1024.0, 1);
            }

            moc2.Dispose();
            cimobject2.Dispose();
            // The double is formatted with the current culture, so the decimal separator can vary.
            return ram + "GB";
        }

        internal static string GetCpuInfo()
        {
            using var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
            using var results = searcher.Get();

            foreach (var queryObj in results)
            {
                try
                {
                    var cpu = queryObj.GetPropertyValue("Name").ToString(); // Intel(R) Core i3-2330M CPU @ 2.20GHz
                    // Environment.ProcessorCount is the logical processor count, so the result
                    // looks like the CPU name followed by ",4核".
                    return cpu + "," + Environment.ProcessorCount + "核";
                }
                catch
                {
                    // ignored
                }
            }

            return "未知";
        }

        internal static string GetGraphicsCardInfo()
        {
            using var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_DisplayConfiguration");
            using var results = searcher.Get();

            foreach (var queryObj in results)
            {
                try
                {
                    // Only the first display configuration that yields a Description is returned.
                    var graphicsCard = queryObj.GetPropertyValue("Description").ToString();
                    return graphicsCard;
                }
                catch
                {
                    // ignored
                }
            }

            return "未知";
        }
    }
}
