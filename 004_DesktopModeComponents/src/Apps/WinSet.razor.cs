/*
 * Settings panel that edits the shared Theme: its fields start as copies of Theme values, and each
 * Set method writes one edited copy back, so a change reaches Theme only when its setter runs. It
 * also scales the stored opacities for display and opens the window named "wpselect".
 */
using System.Text.Json;
using DesktopMode.Models;
using Microsoft.AspNetCore.Components;
namespace DesktopMode.Components.Apps
{
    public partial class WinSet : ComponentBase
    {
        /// <summary>
        /// Read once when the component is created, so later Theme changes made elsewhere do not
        /// refresh these copies.
        /// </summary>
        private string title = Theme.TitleAlign;
        private string bg = Theme.BG;
        private int radius = Theme.Radius;
        private string fg = Theme.FG;
        private string acc = Theme.Accent;
        private string btn = Theme.CloseBtnColor;
        private int xRes = Theme.XResolution;
        private int yRes = Theme.YResolution;

        private double Opacity()
        {
            // Opacity is stored in tenths, so a HeadOp of 7 gives 0.7.
            return Theme.HeadOp / 10d;
        }
        private double TaskOpacity()
        {
            return Theme.TaskOp / 10d;
        }
        private void SetRes()
        {
            Theme.XResolution = xRes;
            Theme.YResolution = yRes;
        }
        private void SetRadius()
        {
            Theme.Radius = radius;
        }
        void AlignText(string position)
        {
            // A null position is stored as an empty string.
            Theme.TitleAlign = position ?? "";
        }
        void SetBG()
        {
            Theme.BG = bg;
        }
        void SetFG()
        {
            Theme.FG = fg;
        }
        void SetAcc()
        {
            Theme.Accent = acc;
        }
        void SetBtn()
        {
            Theme.CloseBtnColor = btn;
        }
        void LaunchWP()
        {
            try
            {
                // The name match ignores case, and any exception is written to the console rather
                // than rethrown.
                WM.LaunchApp(WM.Windows.Where(w=>w.Name.ToLower()=="wpselect").FirstOrDefault());
            }
            catch (Exception e){
                Console.WriteLine(e.Message);
            }
        }
    }
}
