using Microsoft.AspNetCore.Components.Web;

namespace DesktopMode.Models.Breakout
{
    /// <summary>A brick: its place and colour as CSS declarations.</summary>
    public class Cell
    {
        public const int Width = 25;
        public const int Height = 10;
        private readonly string _color;

        public Cell(int x, int y, string color) => (X, Y, _color) = (x, y, color);

        public int X { get; }
        public int Y { get; }
        public string CSS => $"left: {X}px; top: {Y}px;";
        public string Color => $"background-color: {_color};";
    }

    public class BallModel
    {
        public const int Size = 10;
        public int X { get; set; }
        public int Y { get; set; }
        public string Position => $"left: {X}px; top: {Y}px;";
    }

    public class BarModel
    {
        public const int Width = 50;
        public const int Height = 5;
        public int X { get; set; } = (BreakoutManager.FieldWidth - Width) / 2;
        public string Position => $"left: {X}px;";
    }

    /// <summary>
    /// The game: the pad's mouse movement steers the bar, releasing the button starts the ball, the
    /// ball bounces off the walls, the bar and the bricks, a brick that is hit goes and scores, and
    /// a missed ball ends the round.
    /// </summary>
    public class BreakoutManager : TickingGame
    {
        public const int FieldWidth = 370;
        /// <summary>The play area is the top 80% of the game container.</summary>
        public const int FieldHeight = 584;
        protected override int TickMilliseconds => 16;
        private const int Speed = 6;
        private static readonly string[] RowColors = { "red", "orange", "yellow", "green", "cyan" };
        private int _dx, _dy;
        private bool _lost = true;

        public List<Cell> Cells { get; private set; }
        public BallModel Ball { get; } = new();
        public BarModel Bar { get; } = new();
        public int Score { get; private set; }

        public BreakoutManager()
        {
            Cells = NewCells();
            PlaceBall();
        }

        public void MousePos(MouseEventArgs e)
        {
            Bar.X = Math.Clamp((int)e.OffsetX - BarModel.Width / 2, 0, FieldWidth - BarModel.Width);
            if (!Running) PlaceBall();
        }

        /// <summary>Starts the ball from the bar; after a lost round or a cleared wall, a new game.</summary>
        public void Start()
        {
            if (Running) return;
            if (_lost || Cells.Count == 0)
            {
                Cells = NewCells();
                Score = 0;
                _lost = false;
            }
            PlaceBall();
            (_dx, _dy) = (Random.Shared.Next(2) == 0 ? -Speed / 2 : Speed / 2, -Speed);
            Run();
        }

        protected override void Step()
        {
            Ball.X += _dx;
            Ball.Y += _dy;
            if (Ball.X <= 0) _dx = Math.Abs(_dx);
            if (Ball.X >= FieldWidth - BallModel.Size) _dx = -Math.Abs(_dx);
            if (Ball.Y <= 0) _dy = Math.Abs(_dy);
            var bottom = Ball.Y + BallModel.Size;
            if (_dy > 0 && bottom >= FieldHeight - BarModel.Height && bottom <= FieldHeight &&
                Ball.X + BallModel.Size >= Bar.X && Ball.X <= Bar.X + BarModel.Width)
            {
                _dy = -Math.Abs(_dy);
            }
            var brick = Cells.FirstOrDefault(c => Ball.X < c.X + Cell.Width && Ball.X + BallModel.Size > c.X &&
                                                  Ball.Y < c.Y + Cell.Height && bottom > c.Y);
            if (brick != null)
            {
                Cells.Remove(brick);
                Score++;
                _dy = -_dy;
                Running = Cells.Count > 0;
            }
            if (Ball.Y > FieldHeight)
            {
                Running = false;
                _lost = true;
            }
        }

        private void PlaceBall() =>
            (Ball.X, Ball.Y) = (Bar.X + (BarModel.Width - BallModel.Size) / 2, FieldHeight - BarModel.Height - BallModel.Size);

        /// <summary>Rows of bricks across the whole width, so the ball meets one wherever it goes up.</summary>
        private static List<Cell> NewCells() =>
            (from row in Enumerable.Range(0, RowColors.Length)
             from column in Enumerable.Range(0, FieldWidth / (Cell.Width + 5))
             select new Cell(5 + column * (Cell.Width + 5), 40 + row * (Cell.Height + 5), RowColors[row])).ToList();
    }
}
