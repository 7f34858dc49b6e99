/*
 * Builds inline styles from Theme.HeaderHeight and the window's Width, finds the app type whose
 * name matches the window's, and closes through WM.
 */
using DesktopMode.Models;
using Microsoft.AspNetCore.Components;

namespace DesktopMode.Components
{
    public partial class Window
    {
        private Type App;

        [Parameter]
        public DesktopWindow win { get; set; }

        private string top = Theme.HeaderHeight + "px";

        [Parameter]
        public DesktopManager dm { get; set; }

        private Type GetApp()
        {
            // The name match ignores case; the result is null when nothing matches, and it is also
            // kept in App.
            return App = WM.Apps.Where(a => a.Name.ToLower() == win.Name.ToLower()).FirstOrDefault();
        }

        private string width = "";

        private string font = $"font-size: {Theme.HeaderHeight / 2}px;";

        private void Close()
        {
            WM.CloseWindow(win);
            WM.PropChanged(win);
        }

        protected override void OnInitialized()
        {
            // Subtracts three header heights, so Width 400 and HeaderHeight 30 give width:310px;
            // CurWidth then starts equal to Width.
            width = $"width:{win.Width - Theme.HeaderHeight * 3}px;";
            win.CurWidth = win.Width;
        }
    }
}
