/*
 * Hosts an ink board in a borderless, topmost, transparent window that switches between pen,
 * eraser and a pass-through select mode. Its public methods drive the board directly: mode, ink
 * colour and thickness, undo and redo, clearing, and moving between slides that are created on
 * demand with transparent backgrounds. UpdateWindowPosition ends full screen, applies any given
 * place and size, and starts full screen again. The first time it runs, which the Loaded handler
 * ensures, it also fixes the board's slide size from the window's size.
 */
using Blackboard.HttpService;
using Cvte.Paint;
using Cvte.Paint.Features;
using Cvte.Paint.Framework;
using Cvte.Paint.Framework.Settings;
using Cvte.Paint.Inks;
using Cvte.Paint.Settings;
using Cvte.Windows.Controls;
using Cvte.Windows.Media;
using Cvte.Windows.Shell;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace DesktopMode.HttpService
{
    /// <summary>
    /// BlackboardWindow's twin for a transparent board over the desktop: the board has no
    /// background of its own, and in select mode it stops inking so the desktop under it can be used.
    /// </summary>
    public class DesktopBoardWindow : SafeWindow
    {
        // Nearly transparent, so the layered window still takes the pen's input; a fully
        // transparent window lets clicks through to the desktop.
        private static readonly Brush InkingBackground = BrushCreator.GetOrCreate("#01000000");

        private readonly BlackboardModesProvider _modesProvider = new BlackboardModesProvider();
        /// <summary>
        /// Set once the slide size has been taken from the window, so later moves and resizes keep
        /// that first slide size.
        /// </summary>
        private bool _hasSlideSize;

        public DesktopBoardWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            AllowsTransparency = true;
            Background = InkingBackground;

            InkBoard = new Board
            {
                Background = Brushes.Transparent,
                ContentFitting = FittingMode.Fill,
            };
            // The first slide is made transparent too, so only the window's nearly transparent
            // brush lies behind the ink.
            InkBoard.Slides[0].Background = Brushes.Transparent;
            BoardFilterProvider.AddFilter(InkBoard, new ManipulationGestureFilter());
            InkBoard.GetSettings<ManipulationGestureSettings>().IsUndoRedoEnabled = false;
            Content = InkBoard;
            new Initializer().Initialize(InkBoard);

            Topmost = true;
            ShowInTaskbar = false;
            // Creates the native window handle now, before the window is shown.
            new WindowInteropHelper(this).EnsureHandle();

            Loaded += (_, _) => UpdateWindowPosition();
            // The modes provider belongs to this window and is disposed when it closes.
            Closing += (_, _) => _modesProvider.Dispose();
        }

        public Board InkBoard { get; }

        /// <summary>画笔模式</summary>
        public void GotoInk() => SwitchMode(_modesProvider.PenMode);

        /// <summary>橡皮擦模式</summary>
        public void GotoEraser() => SwitchMode(_modesProvider.EraserMode);

        /// <summary>穿透模式：不再书写，桌面可以操作</summary>
        public void GotoSelect()
        {
            // With no mode, no hit testing and a fully transparent background, pointer input falls
            // through the window.
            InkBoard.Mode = null;
            InkBoard.IsHitTestVisible = false;
            Background = Brushes.Transparent;
        }

        /// <summary>
        /// Reverses GotoSelect: hit testing and the inking background come back before the new mode
        /// is set.
        /// </summary>
        private void SwitchMode(Mode mode)
        {
            InkBoard.IsHitTestVisible = true;
            Background = InkingBackground;
            InkBoard.Mode = mode;
        }

        /// <summary>清除墨迹</summary>
        public void CleanInk() => InkBoard.CurrentSlide.RemoveAll<Ink>();

        /// <summary>撤销一笔</summary>
        public void Undo() => InkBoard.UndoRedoProvider.Undo();

        /// <summary>重做一笔</summary>
        public void Redo() => InkBoard.UndoRedoProvider.Redo();

        /// <summary>设置墨水颜色</summary>
        public void SetInkColor(string color) =>
            InkBoard.GetSettings<InkBoardSettings>().InkColor = (Color)ColorConverter.ConvertFromString(color);

        public void SetInkThickness(double thickness) => InkBoard.GetSettings<InkBoardSettings>().InkThickness = thickness;

        public void GoToSlide(int index)
        {
            var slides = InkBoard.Slides.Count;
            // With 2 slides and index 4, this inserts 4 - 2 + 1 = 3 transparent slides, giving 5,
            // so GoTo(4) finds a slide.
            if (slides <= index)
            {
                InkBoard.Insert(Enumerable.Range(0, index - slides + 1).Select(_ => new Slide { Background = Brushes.Transparent }).ToList());
            }
            InkBoard.GoTo(index);
        }

        public void ClearSlides() => InkBoard.Clear(new Slide { Background = Brushes.Transparent });

        public void UpdateWindowPosition(Point? point = null, Size? size = null)
        {
            FullScreenHelper.EndFullScreen(this);
            // A null point or size keeps the current value; the Loaded handler passes neither.
            if (point is Point p)
            {
                Left = p.X;
                Top = p.Y;
            }
            if (size is Size s)
            {
                Width = s.Width;
                Height = s.Height;
            }
            FullScreenHelper.StartFullScreen(this);
            if (!_hasSlideSize)
            {
                InkBoard.SlideSize = new Size(Width, Height);
                _hasSlideSize = true;
            }
        }
    }
}
