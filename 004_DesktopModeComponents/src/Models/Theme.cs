using System.Globalization;

namespace DesktopMode.Models
{
    /// <summary>
    /// The desktop's look. Settings binds and sets these; the components' styles call the helpers,
    /// which make CSS declarations from the current values, so a change shows at the next render.
    /// </summary>
    public static class Theme
    {
        public static readonly string[] Alignment = { "left", "center", "right" };

        public static string TitleAlign { get; set; } = "left";
        public static string BG { get; set; } = "#202030";
        public static string FG { get; set; } = "#ffffff";
        public static string Accent { get; set; } = "#3050a0";
        public static string CloseBtnColor { get; set; } = "#d03030";
        public static int Radius { get; set; } = 6;
        public static int HeadOp { get; set; } = 8;
        public static int BodyOp { get; set; } = 8;
        public static int TaskOp { get; set; } = 6;
        public static int HeaderBlur { get; set; } = 2;
        public static int BodyBlur { get; set; } = 4;
        public static int HeaderHeight { get; set; } = 30;
        public static bool AccGlass { get; set; }
        public static bool WinGlass { get; set; }
        public static bool PanGlass { get; set; }
        public static int XResolution { get; set; } = 1600;
        public static int YResolution { get; set; } = 900;
        public static string Wallpaper { get; set; } = Wallpapers[0];

        /// <summary>The wallpapers that the part ships.</summary>
        public static string[] Wallpapers => new[] { "assets/wallpapers/wallpaper1.png", "assets/wallpapers/wallpaper2.png", "assets/wallpapers/wallpaper3.png" };

        /// <summary>A border that shows an element's box while laying out.</summary>
        public static string TestBorder => "border: 1px dashed red;";

        public static string Foreground(string color) => $"color: {color};";

        public static string Background(string color) => $"background-color: {color};";

        public static string MiscBG(string color) => Background(color);

        public static string PanelBG() => Surface(BG, PanGlass);

        public static string WinBG() => Surface(BG, WinGlass);

        public static string WinAccBG() => Surface(Accent, AccGlass);

        /// <summary>Opacity from a 0 to 10 setting.</summary>
        public static string Opacity(int tenths) => $"opacity: {(tenths / 10d).ToString(CultureInfo.InvariantCulture)};";

        public static string Blur(int amount) => $"backdrop-filter: blur({amount}px);";

        public static string Corners() => $"border-radius: {Radius}px;";

        public static string Thickness() => $"height: {HeaderHeight}px;";

        public static string TextAlign() => $"text-align: {TitleAlign};";

        public static string Width(int width) => $"width: {width}px;";

        /// <summary>Glass fades the colour out across the surface, so what is behind shows through.</summary>
        private static string Surface(string color, bool glass) =>
            glass ? $"background: linear-gradient(135deg, {color}, transparent);" : Background(color);
    }
}
