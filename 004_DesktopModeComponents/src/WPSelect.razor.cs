using DesktopMode.Models;

namespace DesktopMode.Components
{
    /// <summary>
    /// Picks the desktop's wallpaper from the images that the part ships.
    /// </summary>
    public partial class WPSelect
    {
        private static void Select(string wallpaper)
        {
            Theme.Wallpaper = wallpaper;
            WM.PropChanged(null);
        }
    }
}
