namespace DesktopMode.Models
{
    /// <summary>The launcher's categories; Popup windows are not listed there.</summary>
    public enum AppType
    {
        Games,
        Tools,
        System,
        Popup,
    }

    /// <summary>
    /// A window of the desktop: what it shows (the app whose name it has), where, and how big.
    /// </summary>
    public class DesktopWindow
    {
        private int _restoreX, _restoreY, _restoreWidth, _restoreHeight;
        private int? _curHeight;

        public string Name { get; set; }
        public AppType Type { get; set; }
        public string Icon { get; set; }
        public int Width { get; set; } = 500;
        public int Height { get; set; } = 400;
        public int CurWidth { get; set; }
        public int CurHeight { get => _curHeight ?? Height; set => _curHeight = value; }
        public int X { get; set; }
        public int Y { get; set; }
        public bool IsActive { get; set; }
        public bool IsMaxed { get; private set; }
        public bool IsShaded { get; set; }

        /// <summary>What Window hands to the app component.</summary>
        public Dictionary<string, object> Parameters { get; set; } = new();

        /// <summary>Fills the desktop, or goes back to where and how big it was.</summary>
        public void Maximize()
        {
            if (IsMaxed)
            {
                (X, Y, CurWidth, CurHeight) = (_restoreX, _restoreY, _restoreWidth, _restoreHeight);
            }
            else
            {
                (_restoreX, _restoreY, _restoreWidth, _restoreHeight) = (X, Y, CurWidth, CurHeight);
                (X, Y, CurWidth, CurHeight) = (0, 0, Theme.XResolution, Theme.YResolution - Theme.HeaderHeight);
            }
            IsMaxed = !IsMaxed;
        }

        /// <summary>The window's place; the active one is on top.</summary>
        public string Position() => $"left: {X}px; top: {Y}px; z-index: {(IsActive ? 10 : 1)};";

        /// <summary>The body's size; a shaded window's body is rolled up.</summary>
        public string Scale() => $"width: {CurWidth}px; height: {(IsShaded ? 0 : CurHeight)}px;";

        /// <summary>Starts a window's size anew, so a window opened again starts at its declared size.</summary>
        internal void Reset()
        {
            _curHeight = null;
            IsShaded = false;
            if (IsMaxed) Maximize();
        }
    }

    public class BlazyBirdWindow : DesktopWindow
    {
        public BlazyBirdWindow()
        {
            Width = BlazyBird.Conf.GameWidth;
            Height = BlazyBird.Conf.GameHeight;
            Parameters = new() { ["win"] = this };
        }
    }

    public class BreakoutWindow : DesktopWindow
    {
        public BreakoutWindow()
        {
            // The size of the game container that the game is drawn in.
            Width = 370;
            Height = 730;
            Parameters = new() { ["win"] = this };
        }
    }
}
