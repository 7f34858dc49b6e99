
namespace DesktopMode.Models.BlazyBird
{
    /// <summary>The game's sizes, in pixels, and the CSS declarations the component makes of them.</summary>
    public static class Conf
    {
        public const int GameWidth = 370;
        public const int GameHeight = 730;
        /// <summary>The sky is the top 80% of the game, where the bird flies.</summary>
        public const int SkyHeight = GameHeight * 8 / 10;
        public const int BirdSize = 40;
        public const int BirdLeft = 60;
        public const int ObsWidth = 60;
        public const int ObsHeight = SkyHeight;
        public const int TopWidth = ObsWidth;
        public const int BotWidth = ObsWidth;
        public const int ImgWidth = GameWidth;
        public const int ImgHeight = SkyHeight;
        public const int ImgMargLeft = 0;
        public const int ImgMargTop = 0;

        public static string Width(int value) => $"width: {value}px;";
        public static string Height(int value) => $"height: {value}px;";
        public static string Left(int value) => $"left: {value}px;";
        public static string MarginLeft(int value) => $"margin-left: {value}px;";
        public static string MarginTop(int value) => $"margin-top: {value}px;";
    }

    public class BirdModel
    {
        /// <summary>How high the bird's bottom is above the ground.</summary>
        public int Height { get; set; }
    }

    public class PipeModel
    {
        /// <summary>The pipe's distance from the top (top pipe) or the ground (bottom pipe).</summary>
        public int Position { get; set; }
        public int Height { get; set; }
    }

    public class ObstacleModel
    {
        public int Position { get; set; }
        public PipeModel TopPipe { get; } = new();
        public PipeModel BottomPipe { get; } = new();
    }

    /// <summary>
    /// The game: a tap starts it or lifts the bird, the bird falls, the obstacles move left and
    /// come round again, and touching a pipe or the ground ends it.
    /// </summary>
    public class GameManager : TickingGame
    {
        protected override int TickMilliseconds => 20;
        private const int Gravity = 3;
        private const int Lift = 6;
        private const int LiftTicks = 8;
        private const int Speed = 3;
        private const int Gap = 180;
        private const int Spacing = (Conf.GameWidth + Conf.ObsWidth) / 2;
        private int _score;

        public GameManager()
        {
            Obs = Enumerable.Range(0, 2).Select(_ => new ObstacleModel()).ToList();
            Bird.Height = Conf.SkyHeight / 2;
        }

        public string Text { get; private set; } = "Tap to start";
        public BirdModel Bird { get; } = new();
        public List<ObstacleModel> Obs { get; }
        /// <summary>The ticks of lift left from the last tap.</summary>
        public int Fuel { get; private set; }

        public void Tap()
        {
            if (Running)
            {
                Fuel = LiftTicks;
                return;
            }
            Bird.Height = Conf.SkyHeight / 2;
            Fuel = 0;
            _score = 0;
            for (var i = 0; i < Obs.Count; i++) Place(Obs[i], Conf.GameWidth + i * Spacing);
            Text = "Score: 0";
            Run();
        }

        protected override void Step()
        {
            if (Fuel > 0)
            {
                Fuel--;
                Bird.Height = Math.Min(Conf.SkyHeight - Conf.BirdSize, Bird.Height + Lift);
            }
            else
            {
                Bird.Height -= Gravity;
            }
            foreach (var obstacle in Obs)
            {
                obstacle.Position -= Speed;
                if (obstacle.Position + Conf.ObsWidth >= 0) continue;
                Place(obstacle, obstacle.Position + Obs.Count * Spacing);
                Text = $"Score: {++_score}";
            }
            if (Bird.Height <= 0 || Obs.Any(Hits))
            {
                Bird.Height = Math.Max(0, Bird.Height);
                Running = false;
                Text = $"Game over! Score: {_score}. Tap to play again";
            }
        }

        private bool Hits(ObstacleModel obstacle) =>
            obstacle.Position < Conf.BirdLeft + Conf.BirdSize && obstacle.Position + Conf.ObsWidth > Conf.BirdLeft &&
            (Bird.Height < obstacle.BottomPipe.Height || Bird.Height + Conf.BirdSize > Conf.SkyHeight - obstacle.TopPipe.Height);

        /// <summary>Puts the obstacle at the position with a new gap between its pipes.</summary>
        private static void Place(ObstacleModel obstacle, int position)
        {
            obstacle.Position = position;
            obstacle.BottomPipe.Height = Random.Shared.Next(60, Conf.SkyHeight - Gap - 60);
            obstacle.TopPipe.Height = Conf.SkyHeight - Gap - obstacle.BottomPipe.Height;
        }
    }
}
