/*
 * Closes its window by removing it from the window manager's open windows, then raises Changed so
 * the desktop renders again.
 */
using DesktopMode.Models;
using Microsoft.AspNetCore.Components;

namespace DesktopMode.Components
{
    public partial class CloseBtn
    {
        [Parameter]
        public DesktopWindow Win { get; set; }

        [Parameter]
        public DesktopManager DM { get; set; }

        private void Close()
        {
            WM.CloseWindow(Win);
            WM.PropChanged(Win);
        }
    }
}
