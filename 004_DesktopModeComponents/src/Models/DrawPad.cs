using Microsoft.AspNetCore.Components.Web;

namespace DesktopMode.Models.DrawPad
{
    /// <summary>A cell of the canvas, Size pixels square, at column X and row Y.</summary>
    public class DrawCell
    {
        public int X { get; init; }
        public int Y { get; init; }
        public int Size { get; init; }
        public string Color { get; set; } = "white";

        public string Css() => $"left: {X * Size}px; top: {Y * Size}px; width: {Size}px; height: {Size}px; background-color: {Color};";
    }

    /// <summary>A canvas of cells, row by row.</summary>
    public class DrawCanvas
    {
        public DrawCanvas(int width, int height, int resolution)
        {
            (Columns, Rows) = (Math.Max(1, width / resolution), Math.Max(1, height / resolution));
            Resolution = resolution;
            Cells = (from y in Enumerable.Range(0, Rows)
                     from x in Enumerable.Range(0, Columns)
                     select new DrawCell { X = x, Y = y, Size = resolution }).ToList();
        }

        public int Columns { get; }
        public int Rows { get; }
        public int Resolution { get; }
        public List<DrawCell> Cells { get; }

        public string Css() => $"width: {Columns * Resolution}px; height: {Rows * Resolution}px;";

        /// <summary>The cell under a point of the canvas, or null outside it.</summary>
        public DrawCell At(double x, double y)
        {
            var (column, row) = ((int)(x / Resolution), (int)(y / Resolution));
            return x < 0 || y < 0 || column >= Columns || row >= Rows ? null : Cells[row * Columns + column];
        }
    }

    /// <summary>
    /// The drawing pad: New makes a canvas of the set size and resolution, painting is on while
    /// the button is held, and the cells under the pointer take the brush's colour.
    /// </summary>
    public class DrawManager
    {
        private string _brushColor = "black";
        private int _brushSize = 1;
        private bool _painting;

        public DrawManager() => SetCanvas();

        public int Width { get; set; } = 300;
        public int Height { get; set; } = 200;
        public int Resolution { get; set; } = 10;
        public DrawCanvas Canvas { get; private set; }
        public string[] Colors { get; } = { "black", "white", "red", "orange", "yellow", "green", "blue", "purple" };

        public void SetCanvas() => Canvas = new DrawCanvas(Width, Height, Resolution);

        /// <summary>Mouse down and mouse up report whether the primary button is held.</summary>
        public void Toggle(MouseEventArgs e) => _painting = (e.Buttons & 1) != 0;

        public void NewBrush(string color, int size) => (_brushColor, _brushSize) = (color, Math.Max(1, size));

        public void MousePos(MouseEventArgs e)
        {
            // A move with the button up means it was released outside the canvas.
            if ((e.Buttons & 1) == 0) _painting = false;
            if (!_painting) return;
            for (var dy = 0; dy < _brushSize; dy++)
                for (var dx = 0; dx < _brushSize; dx++)
                    if (Canvas.At(e.OffsetX + dx * Canvas.Resolution, e.OffsetY + dy * Canvas.Resolution) is { } cell)
                        cell.Color = _brushColor;
        }
    }
}
