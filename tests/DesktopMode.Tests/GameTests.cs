/*
 * Renders each game component with bUnit, plays it with simulated input and waits up to GameTime
 * for changes that come from the game's own timing. The Memory test reads the component's private
 * manager field by reflection to learn the card colours, so it can choose a pair that doesn't
 * match and then every matching pair.
 */
using System.Reflection;
using Bunit;
using DesktopMode.Components.Apps;
using DesktopMode.Models;
using DesktopMode.Models.Memory;
using Microsoft.AspNetCore.Components.Web;
using Xunit;

public class GameTests : BunitContext
{
    private static readonly TimeSpan GameTime = TimeSpan.FromSeconds(15);

    /// <summary>
    /// For a style such as "a: 240px; ...", token 1 is "240px;" and TrimEnd strips the p, x and ;
    /// to leave 240.
    /// </summary>
    private static int BirdHeight(IRenderedComponent<BlazyBird> game) =>
        int.Parse(game.Find(".bird").GetAttribute("style").Split(' ')[1].TrimEnd('p', 'x', ';'));

    [Fact]
    public void TapLiftsTheBirdAndACollisionEndsTheGame()
    {
        var game = Render<BlazyBird>(p => p.Add(c => c.win, new BlazyBirdWindow()));
        // The last div is the tap area: the first tap starts a game at score 0, the second must
        // raise the parsed bird value.
        var tapArea = game.FindAll("div").Last();
        tapArea.Click();
        Assert.Equal("Score: 0", game.Find("h3").TextContent);
        var start = BirdHeight(game);
        tapArea.Click();
        game.WaitForAssertion(() => Assert.True(BirdHeight(game) > start), GameTime);
        // With no more taps the bird is expected to collide within GameTime, ending the game.
        game.WaitForAssertion(() => Assert.StartsWith("Game over!", game.Find("h3").TextContent), GameTime);
    }

    [Fact]
    public void HitBrickGoesAndScores()
    {
        var game = Render<Breakout>();
        var bricks = game.FindAll(".cell").Count;
        // A pointer at OffsetX 100 is expected to put the bar's left edge at 75px.
        game.Find(".controlPad").MouseMove(new MouseEventArgs { OffsetX = 100 });
        Assert.Contains("left: 75px;", game.Find(".breakBar").GetAttribute("style"));
        // Releasing the mouse sets the ball going; once the score is non-zero, each point must
        // have removed exactly one cell.
        game.Find(".controlPad").MouseUp();
        game.WaitForAssertion(() => Assert.NotEqual("0", game.Find("h3").TextContent), GameTime);
        Assert.Equal(bricks - int.Parse(game.Find("h3").TextContent), game.FindAll(".cell").Count);
    }

    [Fact]
    public void DrawnCellTakesTheBrushColour()
    {
        var pad = Render<Draw>();
        // The third swatch is expected to paint red, as the final assertion checks.
        pad.FindAll(".color")[2].Click();
        // Moving with no button held must paint nothing.
        pad.Find(".overlay").MouseMove(new MouseEventArgs { OffsetX = 15, OffsetY = 5 });
        Assert.DoesNotContain("background-color: red", pad.Find(".canvas").InnerHtml);
        pad.Find(".canvas").MouseDown(new MouseEventArgs { Buttons = 1 });
        // With the button held, the point 15,5 paints the cell whose style begins "left: 10px;
        // top: 0px;".
        pad.Find(".overlay").MouseMove(new MouseEventArgs { OffsetX = 15, OffsetY = 5, Buttons = 1 });
        pad.Find(".canvas").MouseUp();
        // Moving after the mouse up must paint no more, so exactly one red cell remains; [..21] is
        // the length of that position text.
        pad.Find(".overlay").MouseMove(new MouseEventArgs { OffsetX = 25, OffsetY = 5 });
        Assert.Equal(new[] { "left: 10px; top: 0px;" }, pad.FindAll(".drawCell").Where(c => c.GetAttribute("style").Contains("red")).Select(c => c.GetAttribute("style")[..21]));
    }

    [Fact]
    public async Task MatchedPairsStayUpAndTheLastOneWins()
    {
        var game = Render<Memory>();
        // Reads the private manager field by name, so renaming it breaks this test.
        var cards = ((MemManager)typeof(Memory).GetField("manager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Instance)).Cards;
        var first = cards[0];
        // The first card of another colour guarantees a mismatch, after which all cards are
        // expected to turn face down again.
        var other = cards.IndexOf(cards.First(c => c.Color != first.Color));
        game.FindAll(".mCard")[0].Click();
        game.FindAll(".mCard")[other].Click();
        Assert.Equal("No match", game.Find("h3").TextContent);
        game.WaitForAssertion(() => Assert.All(game.FindAll(".mCard"), c => Assert.Contains(MemManager.Back, c.GetAttribute("style"))), GameTime);

        // Clicks both cards of each colour in turn; awaiting ClickAsync lets each click finish
        // before the next, so pairs are matched in order.
        foreach (var color in cards.Select(c => c.Color).Distinct().ToList())
        {
            foreach (var index in Enumerable.Range(0, cards.Count).Where(i => cards[i].Color == color))
                await game.FindAll(".mCard")[index].ClickAsync(new MouseEventArgs());
        }
        Assert.Equal(MemManager.WinText, game.Find("h3").TextContent);
        Assert.DoesNotContain(game.FindAll(".mCard"), c => c.GetAttribute("style").Contains(MemManager.Back));
        Assert.Equal("9", game.FindAll("h4")[1].TextContent);
        // The button deals again with every card face down.
        await game.Find("button").ClickAsync(new MouseEventArgs());
        Assert.All(game.FindAll(".mCard"), c => Assert.Contains(MemManager.Back, c.GetAttribute("style")));
    }
}
