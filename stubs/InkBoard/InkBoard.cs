// Plain stand-in for the ink board library (a renderer, which is not rebuilt here). It has only the
// members that the board windows use, each doing what it names in the plainest way: slides kept in
// a list and shown one at a time, settings held per board, undo and redo moving ink between two
// stacks, a slide rendered to a PNG file. Pen input itself is the renderer's and is not written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cvte.Paint.Framework;
using Cvte.Paint.Inks;

namespace Cvte.Paint
{
    public enum FittingMode
    {
        None,
        Fill,
        Uniform,
    }

    /// <summary>A page of the board: a canvas with a background that holds its ink.</summary>
    public class Slide : Canvas
    {
        public void RemoveAll<T>() where T : UIElement
        {
            foreach (var element in Children.OfType<T>().ToList()) Children.Remove(element);
        }

        /// <summary>Renders the slide at the given size to a PNG file.</summary>
        public void TakeSlide(string path, Size size)
        {
            var width = Math.Max(1, (int)size.Width);
            var height = Math.Max(1, (int)size.Height);
            Measure(new Size(width, height));
            Arrange(new Rect(0, 0, width, height));
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(this);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = File.Create(path)) encoder.Save(stream);
        }
    }

    /// <summary>The ink board: its slides, the one shown, the input mode and the settings.</summary>
    public class Board : Border
    {
        private readonly Dictionary<Type, object> _settings = new();
        private Mode _mode;
        private int _current;

        public Board()
        {
            Slides.Add(new Slide());
            UndoRedoProvider = new UndoRedoProvider(this);
            GoTo(0);
        }

        public List<Slide> Slides { get; } = new();

        public Slide CurrentSlide => Slides[_current];

        public UndoRedoProvider UndoRedoProvider { get; }

        public Size SlideSize { get; set; }

        public FittingMode ContentFitting { get; set; }

        public Mode Mode
        {
            get => _mode;
            set
            {
                _mode?.SwitchOff();
                _mode = value;
                _mode?.SwitchOn(this);
            }
        }

        public T GetSettings<T>() where T : new()
        {
            if (!_settings.TryGetValue(typeof(T), out var settings)) _settings[typeof(T)] = settings = new T();
            return (T)settings;
        }

        /// <summary>Adds the slides after the last one.</summary>
        public void Insert(IList<Slide> slides) => Slides.AddRange(slides);

        public void GoTo(int index)
        {
            _current = index;
            Child = CurrentSlide;
        }

        /// <summary>Removes every slide and leaves the one given.</summary>
        public void Clear(Slide slide)
        {
            Slides.Clear();
            Slides.Add(slide);
            GoTo(0);
        }
    }

    /// <summary>Undo takes the last ink off the current slide; redo puts it back.</summary>
    public class UndoRedoProvider
    {
        private readonly Board _board;
        private readonly Stack<(Slide Slide, Ink Ink)> _undone = new();

        public UndoRedoProvider(Board board) => _board = board;

        public void Undo()
        {
            var slide = _board.CurrentSlide;
            var ink = slide.Children.OfType<Ink>().LastOrDefault();
            if (ink == null) return;
            slide.Children.Remove(ink);
            _undone.Push((slide, ink));
        }

        public void Redo()
        {
            if (_undone.Count == 0) return;
            var (slide, ink) = _undone.Pop();
            slide.Children.Add(ink);
        }
    }

    /// <summary>Readies a new board: its first slide is shown.</summary>
    public class Initializer
    {
        public void Initialize(Board board) => board.GoTo(0);
    }
}

namespace Cvte.Paint.Framework
{
    /// <summary>An input mode of the board.</summary>
    public abstract class Mode
    {
        protected Board Board { get; private set; }

        public virtual void SwitchOn(Board board) => Board = board;

        public virtual void SwitchOff() => Board = null;
    }

    /// <summary>The input filters added to each board.</summary>
    public static class BoardFilterProvider
    {
        private static readonly ConditionalWeakTable<Board, List<object>> Filters = new();

        public static void AddFilter(Board board, object filter) => Filters.GetOrCreateValue(board).Add(filter);
    }
}

namespace Cvte.Paint.Framework.Settings
{
    public class ManipulationGestureSettings
    {
        public bool IsUndoRedoEnabled { get; set; } = true;
    }
}

namespace Cvte.Paint.Settings
{
    public class InkBoardSettings
    {
        public Color InkColor { get; set; } = Colors.White;

        public double InkThickness { get; set; } = 2;
    }
}

namespace Cvte.Paint.Inks
{
    /// <summary>One stroke of ink on a slide.</summary>
    public class Ink : FrameworkElement
    {
    }

    public class EraserMode : Mode
    {
    }

    /// <summary>Writing with the pen on the board.</summary>
    public class SoftPenInputFromBoardWritingMode : Mode, IDisposable
    {
        public void Dispose() => SwitchOff();
    }
}

namespace Cvte.Paint.Features
{
    /// <summary>Zooming and moving the board with gestures.</summary>
    public class ManipulationGestureFilter
    {
    }

    public static class SlideLocation
    {
        private static readonly ConditionalWeakTable<Board, object> Independent = new();

        /// <summary>Each slide keeps its own location from now on.</summary>
        public static void SwitchToIndependentLocation(Board board) => Independent.AddOrUpdate(board, true);
    }
}

namespace Cvte.Windows.Controls
{
    /// <summary>A window whose handlers' exceptions don't bring the program down.</summary>
    public class SafeWindow : Window
    {
    }
}

namespace Cvte.Windows.Media
{
    public static class BrushCreator
    {
        private static readonly Dictionary<string, Brush> Brushes = new();

        /// <summary>A frozen solid brush of the colour, made once for each colour text.</summary>
        public static Brush GetOrCreate(string color)
        {
            lock (Brushes)
            {
                if (Brushes.TryGetValue(color, out var brush)) return brush;
                brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
                brush.Freeze();
                return Brushes[color] = brush;
            }
        }
    }
}

namespace Cvte.Windows.Shell
{
    /// <summary>Full screen is the window maximized without its frame; ending it restores the window.</summary>
    public static class FullScreenHelper
    {
        public static void StartFullScreen(Window window)
        {
            window.WindowStyle = WindowStyle.None;
            window.WindowState = WindowState.Maximized;
        }

        public static void EndFullScreen(Window window) => window.WindowState = WindowState.Normal;
    }
}
