using Microsoft.AspNetCore.Components.Web;

namespace DesktopMode.Models
{
    /// <summary>
    /// What the desktop's pointer does to its windows: the active window, shading, and the moves
    /// and resizes that a press on a window's header, side, bottom or corner starts and the
    /// desktop's mouse moves carry out until the button is released.
    /// </summary>
    public class DesktopManager
    {
        private const int MinWidth = 150;
        private const int MinHeight = 50;

        private enum Drag { None, Move, Width, Height, Both }

        private Drag _drag;
        private DesktopWindow _window;
        private double? _lastX, _lastY;

        /// <summary>The launcher's categories.</summary>
        public IEnumerable<string> WinTypes => Enum.GetNames<AppType>().Where(t => t != nameof(AppType.Popup));

        public void SetActive(DesktopWindow window) => WM.Activate(window);

        public void DeActive(DesktopWindow window)
        {
            // A window being dragged stays active, though the pointer may run ahead of it.
            if (_window != window) window.IsActive = false;
        }

        /// <summary>Rolls the body up into the header, and down again.</summary>
        public void ShadeWindow(DesktopWindow window) => window.IsShaded = !window.IsShaded;

        public void ClickHeader(DesktopWindow window) => Start(window, Drag.Move);

        public void ClickSide(DesktopWindow window) => Start(window, Drag.Width);

        public void ClickBottom(DesktopWindow window) => Start(window, Drag.Height);

        public void ClickCorner(DesktopWindow window) => Start(window, Drag.Both);

        /// <summary>A mouse move over the desktop: carries the started move or resize on.</summary>
        public void MouseMove(MouseEventArgs e)
        {
            if (_drag == Drag.None) return;
            var dx = (int)(e.ClientX - (_lastX ?? e.ClientX));
            var dy = (int)(e.ClientY - (_lastY ?? e.ClientY));
            (_lastX, _lastY) = (e.ClientX, e.ClientY);
            if (_drag == Drag.Move)
            {
                _window.X += dx;
                _window.Y += dy;
            }
            if (_drag is Drag.Width or Drag.Both) _window.CurWidth = Math.Max(MinWidth, _window.CurWidth + dx);
            if (_drag is Drag.Height or Drag.Both) _window.CurHeight = Math.Max(MinHeight, _window.CurHeight + dy);
        }

        /// <summary>The button's release ends the move or resize.</summary>
        public void MouseUp()
        {
            _drag = Drag.None;
            _window = null;
            _lastX = _lastY = null;
        }

        private void Start(DesktopWindow window, Drag drag)
        {
            // A maximized window is not moved or resized.
            if (window.IsMaxed) return;
            SetActive(window);
            (_window, _drag, _lastX, _lastY) = (window, drag, null, null);
        }
    }
}
