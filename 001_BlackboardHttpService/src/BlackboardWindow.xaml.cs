/*
 * A borderless, topmost window hidden from the taskbar, filled by one ink Board, with methods for
 * pen and eraser modes, clearing ink, undo and redo, ink colour and thickness, slide navigation,
 * backgrounds, PNG export and window placement. The constructor builds the template and board and
 * forces a window handle. On Loaded, the window is positioned and, once only, given independent
 * slide location. Closing sets IsClosing and disposes the modes provider, which supplies the pen
 * and eraser modes.
 */
using Cvte.Paint;
using Cvte.Paint.Features;
using Cvte.Paint.Framework;
using Cvte.Paint.Framework.Settings;
using Cvte.Paint.Inks;
using Cvte.Paint.Settings;
using Cvte.Windows.Controls;
using Cvte.Windows.Media;
using Cvte.Windows.Shell;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shell;

namespace Blackboard.HttpService
{
    [SuppressMessage("Design", "CA1001:Types that own disposable fields should be disposable", Justification = "<挂起>")]
    public class BlackboardWindow : SafeWindow
    {
        public BlackboardWindow()
        {
            _modesProvider = new BlackboardModesProvider();
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            // A zero caption height with a full glass frame removes the standard title bar, so no
            // system drag area covers the board.
            WindowChrome.SetWindowChrome(this, new WindowChrome
            {
                GlassFrameThickness = WindowChrome.GlassFrameCompleteThickness,
                CaptionHeight = 0,
            });

            // The template is a Border painted with the window's Background around a clipped
            // ContentPresenter, so the board never draws outside the window.
            var factory = new FrameworkElementFactory(typeof(Border));
            factory.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            var contentFactory = new FrameworkElementFactory(typeof(ContentPresenter));
            contentFactory.SetValue(ClipToBoundsProperty, true);
            factory.AppendChild(contentFactory);
            var template = new ControlTemplate { TargetType = typeof(Window), VisualTree = factory };
            Template = template;

            Loaded += BlackboardWindow_Loaded;

            Background = BrushCreator.GetOrCreate("#0F261E");
            var board = new Board
            {
                Background = Brushes.Transparent
            };
            // The board stays transparent while its first slide copies the window background, as
            // slides created later by GoToSlide and ClearSlides also do.
            board.Slides[0].Background = Background;
            board.ContentFitting = FittingMode.Fill;

            BoardFilterProvider.AddFilter(board, new ManipulationGestureFilter());
            // Gestures are handled through the added filter but record no undo steps.
            board.GetSettings<ManipulationGestureSettings>().IsUndoRedoEnabled = false;

            InkBoard = board;
            Content = board;

            new Initializer().Initialize(board);

            Topmost = true;
            ShowInTaskbar = false;

            // Forces the native window handle to exist before the window is shown.
            new WindowInteropHelper(this).EnsureHandle();

            Closing += BlackboardWindow_Closing;
        }
        public bool IsClosing { get; private set; }

        public Board InkBoard { get; set; }

        /// <summary>画笔模式</summary>
        public void GotoInk()
        {
            InkBoard.Mode = _modesProvider.PenMode;
        }

        /// <summary>橡皮擦模式</summary>
        public void GotoEraser()
        {
            InkBoard.Mode = _modesProvider.EraserMode;
        }

        /// <summary>清除墨迹</summary>
        public void CleanInk()
        {
            InkBoard.CurrentSlide.RemoveAll<Ink>();
        }

        /// <summary>撤销一笔</summary>
        public void Undo()
        {
            InkBoard.UndoRedoProvider.Undo();
        }

        /// <summary>重做一笔</summary>
        public void Redo()
        {
            InkBoard.UndoRedoProvider.Redo();
        }

        /// <summary>设置墨水颜色</summary>
        public void SetInkColor(string color)
        {
            // Accepts strings ColorConverter understands, such as "#FF0000" or "Red"; an
            // unrecognised string throws before the ink setting changes.
            SetInkColor((Color)ColorConverter.ConvertFromString(color));
        }

        /// <summary>设置墨水颜色</summary>
        public void SetInkColor(Color color)
        {
            InkBoard.GetSettings<InkBoardSettings>().InkColor = color;
        }

        public void SetInkThickness(double thickness)
        {
            InkBoard.GetSettings<InkBoardSettings>().InkThickness = thickness;
        }

        public void GoToSlide(int index)
        {
            var slides = InkBoard.Slides.Count;
            // Missing slides are added so the index exists: with 2 slides and index 4, 4 - 2 + 1 =
            // 3 slides are inserted, giving indices 0 to 4, each using the current background.
            if (slides <= index)
            {
                InkBoard.Insert(Enumerable.Repeat(0, index - slides + 1).Select(x => new Slide { Background = Background }).ToList());
            }
            InkBoard.GoTo(index);
        }

        public void ClearSlides()
        {
            InkBoard.Clear(new Slide { Background = Background });
        }

        public void SetBackground(string color)
        {
            // The window and every existing slide share one brush, and slides created later copy
            // Background, so all slides match.
            var brush = BrushCreator.GetOrCreate(color);
            Background = brush;
            foreach (var slide in InkBoard.Slides)
            {
                slide.Background = brush;
            }
        }

        public void TakeImage(string path)
        {
            var modules = InkBoard.Slides;
            for (int i = 0; i < modules.Count; i++)
            {
                // Each slide is saved in the given folder as its position number, 0.png, 1.png and
                // so on, rendered at the board's slide size.
                modules[i].TakeSlide(Path.Combine(path, $"{i}.png"), InkBoard.SlideSize);
            }
        }

        public void UpdateWindowPosition(Point? point = null, Size? size = null)
        {
            // Full screen is ended before moving or resizing and restarted afterwards; an omitted
            // point or size leaves that pair of values unchanged.
            FullScreenHelper.EndFullScreen(this);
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
            // Slide size comes from the window size only on the first call, so later moves or
            // resizes do not rescale the slides.
            if (!_hasSlideSize)
            {
                InkBoard.SlideSize = new Size(Width, Height);
                _hasSlideSize = true;
            }
        }

        private void BlackboardWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IsClosing = true;
            _modesProvider.Dispose();
        }

        private void BlackboardWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // IsClosing is reset on every load, so it is true only between a Closing event and a
            // later load.
            IsClosing = false;
            UpdateWindowPosition();
            // The switch to independent slide location runs on the first load only; later loads
            // skip it.
            if (!_flag)
            {
                Cvte.Paint.Features.SlideLocation.SwitchToIndependentLocation(InkBoard);
                _flag = true;
            }
        }

        private BlackboardModesProvider _modesProvider;
        private bool _hasSlideSize;
        private bool _flag = false;
    }
}
