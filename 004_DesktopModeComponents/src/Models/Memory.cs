namespace DesktopMode.Models.Memory
{
    public class CardModel
    {
        public string Color { get; init; }
        public bool Flipped { get; set; }
        public bool Matched { get; set; }
    }

    /// <summary>
    /// Pairs of coloured cards face down: two flipped cards stay up when they match and turn back
    /// when they don't; the game is won when every pair is up.
    /// </summary>
    public class MemManager
    {
        public const string Back = "darkslategray";
        public const string WinText = "You win!";
        private static readonly string[] PairColors = { "red", "blue", "green", "orange", "gray", "pink", "yellow", "purple" };
        private CardModel _first;
        private bool _turningBack;

        public MemManager() => NewGame();

        public List<CardModel> Cards { get; private set; }
        public string Status { get; private set; }
        public string StatCol { get; private set; }
        /// <summary>The turns taken, two flips each.</summary>
        public int Score { get; private set; }
        /// <summary>How long an unmatched pair stays up.</summary>
        public int TurnBackMilliseconds { get; set; } = 800;

        /// <summary>Deals the cards again, shuffled and face down.</summary>
        public void NewGame()
        {
            Cards = PairColors.Concat(PairColors).OrderBy(_ => Random.Shared.Next()).Select(c => new CardModel { Color = c }).ToList();
            (_first, Score, Status, StatCol) = (null, 0, "Find the pairs", "white");
        }

        public string FlipCheck(CardModel card) => card.Flipped ? card.Color : Back;

        public async Task FlipCard(CardModel card)
        {
            if (card.Flipped || _turningBack) return;
            card.Flipped = true;
            if (_first == null)
            {
                _first = card;
                return;
            }
            var first = _first;
            _first = null;
            Score++;
            if (first.Color == card.Color)
            {
                first.Matched = card.Matched = true;
                (Status, StatCol) = Cards.All(c => c.Matched) ? (WinText, "lime") : ("A pair!", "lime");
                return;
            }
            (Status, StatCol, _turningBack) = ("No match", "red", true);
            await Task.Delay(TurnBackMilliseconds);
            first.Flipped = card.Flipped = false;
            (Status, StatCol, _turningBack) = ("Find the pairs", "white", false);
        }
    }
}
