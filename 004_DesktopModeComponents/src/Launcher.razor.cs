/*
 * Holds the window list the launcher shows: every entry of WM.Windows after initialization, or
 * only those whose Type text matches a filter.
 */
using DesktopMode.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace DesktopMode.Components
{
    public partial class Launcher
    {
        [Parameter]
        public DesktopManager dm { get; set; }

        List<DesktopWindow> windows = new List<DesktopWindow>();

        private void FilterApps(string type)
        {
            // The comparison is exact and case-sensitive on Type.ToString(); if nothing matches,
            // the list is left empty.
            windows = WM.Windows.Where(w => w.Type.ToString() == type).ToList();
        }

        private void AllApps()
        {
            windows = WM.Windows.ToList();
        }

        private void LaunchApp(DesktopWindow app)
        {
            WM.LaunchApp(app);
            WM.PropChanged(app);
        }

        protected override void OnInitialized()
        {
            AllApps();
        }
    }
}
