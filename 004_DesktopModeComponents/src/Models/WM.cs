namespace DesktopMode.Models
{
    /// <summary>
    /// The window manager: a window for every app, and one for the start menu, whose name matches
    /// no app so that it shows the Launcher.
    /// </summary>
    public static class WM
    {
        public const string StartMenu = "Start";

        public static List<DesktopWindow> Windows { get; } = new()
        {
            Window(StartMenu, AppType.Popup, 600, 400),
            new BlazyBirdWindow { Name = "BlazyBird", Type = AppType.Games, Icon = Icon("BlazyBird") },
            new BreakoutWindow { Name = "Breakout", Type = AppType.Games, Icon = Icon("Breakout") },
            Window("Memory", AppType.Games, 400, 450),
            Window("Draw", AppType.Tools, 600, 500),
            Window("TestComp", AppType.Tools, 300, 200, withWindow: true),
            Window("Loading", AppType.Tools, 300, 200),
            Window("Settings", AppType.System, 700, 500),
            Window("Help", AppType.System, 500, 400),
            Window("WPSelect", AppType.Popup, 400, 200),
        };

        /// <summary>The app components; a window shows the one whose name it has.</summary>
        public static List<Type> Apps { get; } = new()
        {
            typeof(Components.Apps.BlazyBird), typeof(Components.Apps.Breakout), typeof(Components.Apps.Memory),
            typeof(Components.Apps.Draw), typeof(Components.TestComp), typeof(Components.Loading),
            typeof(Components.Apps.Settings), typeof(Components.Apps.Help), typeof(Components.WPSelect),
        };

        /// <summary>The open windows, the desktop's content.</summary>
        public static List<DesktopWindow> OpenWindows { get; } = new();

        /// <summary>Raised when the desktop must render again.</summary>
        public static event Action<DesktopWindow> Changed;

        /// <summary>Opens the window, placed a little below the last one, and makes it active.</summary>
        public static void LaunchApp(DesktopWindow window)
        {
            ArgumentNullException.ThrowIfNull(window);
            if (!OpenWindows.Contains(window))
            {
                window.Reset();
                window.X = window.Y = 40 + 30 * (OpenWindows.Count % 10);
                OpenWindows.Add(window);
            }
            Activate(window);
        }

        /// <summary>Makes the window the one active window.</summary>
        public static void Activate(DesktopWindow window)
        {
            foreach (var open in OpenWindows) open.IsActive = false;
            window.IsActive = true;
        }

        public static void CloseWindow(DesktopWindow window)
        {
            window.IsActive = false;
            OpenWindows.Remove(window);
        }

        public static void PropChanged(DesktopWindow window) => Changed?.Invoke(window);

        private static string Icon(string name) => $"assets/icons/{name.ToLowerInvariant()}.png";

        private static DesktopWindow Window(string name, AppType type, int width, int height, bool withWindow = false)
        {
            var window = new DesktopWindow { Name = name, Type = type, Icon = Icon(name), Width = width, Height = height };
            if (withWindow) window.Parameters["win"] = window;
            return window;
        }
    }
}
