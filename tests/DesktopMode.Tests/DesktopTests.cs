/*
 * Renders the desktop with bUnit and drives it with clicks, mouse moves and wheel events, checking
 * the effect on the static window manager WM and the static Theme. The constructor empties
 * WM.OpenWindows so each test starts with nothing open. Tests that change Theme save the old value
 * and put it back in finally, so later tests still see the defaults.
 */
using Bunit;
using DesktopMode.Components;
using DesktopMode.Host;
using DesktopMode.Models;
using Microsoft.AspNetCore.Components.Web;
using Xunit;

// The window manager and the theme are static, as the desktop has them: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DesktopTests : BunitContext
{
    /// <summary>
    /// First throws when no window in the catalogue has that name, so a renamed app fails the test
    /// here.
    /// </summary>
    private static DesktopWindow Named(string name) => WM.Windows.First(w => w.Name == name);

    /// <summary>
    /// Only the open list is cleared; the WM.Windows catalogue stays as it is.
    /// </summary>
    public DesktopTests() => WM.OpenWindows.Clear();

    [Fact]
    public void StartMenuFiltersByTypeAndLaunches()
    {
        var desktop = Render<Desktop>();
        desktop.Find("button.startButton").Click();
        var launcher = desktop.FindComponent<Launcher>();
        // The launcher is expected to list every catalogued window except those of type Popup.
        Assert.Equal(WM.Windows.Count(w => w.Type != AppType.Popup), launcher.FindAll(".app").Count);
        // Hovering a type button filters the list; Order() makes the comparison ignore display
        // order.
        launcher.FindAll(".typeBtn").First(b => b.TextContent.Trim() == "Games").MouseOver();
        Assert.Equal(new[] { "BlazyBird", "Breakout", "Memory" }, launcher.FindAll(".appTitle").Select(t => t.TextContent.Trim()).Order());
        launcher.FindAll(".app").First(a => a.TextContent.Contains("Memory")).Click();
        Assert.Contains(Named("Memory"), WM.OpenWindows);
        Assert.Equal(2, desktop.FindComponents<Window>().Count);
    }

    [Fact]
    public void WindowActivatesShadesMovesResizesMaximizesAndCloses()
    {
        var help = Named("Help");
        WM.LaunchApp(help);
        var desktop = Render<Desktop>();
        var window = desktop.FindComponent<Window>();
        // Leaving the window deactivates it and entering it activates it again.
        window.Find(".window").MouseOut();
        Assert.False(help.IsActive);
        window.Find(".window").MouseOver();
        Assert.True(help.IsActive);

        // A wheel turn on the header shades the window to a zero-height body, and a second turn
        // brings back the model's Height.
        window.Find(".header").Wheel();
        Assert.Contains("height: 0px", window.Find(".winBody").GetAttribute("style"));
        window.Find(".header").Wheel();
        Assert.Contains($"height: {help.Height}px", window.Find(".winBody").GetAttribute("style"));

        // The handle gets a mouse down, then the desktop sees moves from 500,500 to 500+dx,500+dy,
        // so only the difference dx,dy counts; the mouse up ends the drag.
        void Drag(string handle, int dx, int dy)
        {
            desktop.FindComponent<Window>().Find(handle).MouseDown();
            desktop.Find(".desktop").MouseMove(new MouseEventArgs { ClientX = 500, ClientY = 500 });
            desktop.Find(".desktop").MouseMove(new MouseEventArgs { ClientX = 500 + dx, ClientY = 500 + dy });
            desktop.Find(".desktop").MouseUp();
        }
        var (x, y) = (help.X, help.Y);
        Drag(".winTitle", 30, 20);
        Assert.Contains($"left: {x + 30}px; top: {y + 20}px;", desktop.Find(".window").GetAttribute("style"));
        // A move after the mouse up must leave the position alone.
        desktop.Find(".desktop").MouseMove(new MouseEventArgs { ClientX = 900, ClientY = 900 });
        Assert.Equal((x + 30, y + 20), (help.X, help.Y));
        // scaleX uses only dx (40) and scaleY only dy (25), so 99 is ignored both times; scaleXY
        // adds 10 to each, giving +50 width and +35 height. The model's Width and Height keep
        // their values and only the rendered size grows.
        Drag(".scaleX", 40, 99);
        Drag(".scaleY", 99, 25);
        Drag(".scaleXY", 10, 10);
        Assert.Contains($"width: {help.Width + 50}px; height: {help.Height + 35}px;", desktop.Find(".winBody").GetAttribute("style"));

        // Maximizing widens the body to Theme.XResolution; a second click restores the resized
        // width.
        desktop.Find(".maxWindow").Click();
        Assert.Contains($"width: {Theme.XResolution}px;", desktop.Find(".winBody").GetAttribute("style"));
        desktop.Find(".maxWindow").Click();
        Assert.Contains($"width: {help.Width + 50}px;", desktop.Find(".winBody").GetAttribute("style"));

        desktop.Find(".quit").Click();
        Assert.Empty(WM.OpenWindows);
        Assert.Empty(desktop.FindComponents<Window>());
    }

    [Fact]
    public void SettingsChangeReachesTheWindowsStyle()
    {
        // Theme is static, so the radius is put back even if an assertion fails.
        var radius = Theme.Radius;
        try
        {
            WM.LaunchApp(Named("Settings"));
            var desktop = Render<Desktop>();
            // The Corners slider is picked by its range of 1 to 20; Single fails if none or
            // several match.
            var corners = desktop.FindAll("input[type=range]").Single(i => i.GetAttribute("min") == "1" && i.GetAttribute("max") == "20");
            corners.Change("17");
            desktop.FindAll("button").Single(b => b.TextContent == "Set" && b.ParentElement.TextContent.Contains("Corners")).Click();
            // Re-renders the desktop so its style element is built from the new Theme.Radius.
            desktop.Render();
            Assert.Contains("border-radius: 17px;", desktop.Find("style").TextContent);
        }
        finally
        {
            Theme.Radius = radius;
        }
    }

    [Fact]
    public void WallpaperChoiceReachesTheDesktop()
    {
        var wallpaper = Theme.Wallpaper;
        try
        {
            var desktop = Render<Desktop>();
            // The picker is a separate component, so the desktop sees the change later;
            // WaitForAssertion retries until its style holds the chosen wallpaper.
            var select = Render<WPSelect>();
            select.FindAll("img.wpOption")[1].Click();
            Assert.Equal(Theme.Wallpapers[1], Theme.Wallpaper);
            desktop.WaitForAssertion(() => Assert.Contains(Theme.Wallpapers[1], desktop.Find(".desktop").GetAttribute("style")));
        }
        finally
        {
            Theme.Wallpaper = wallpaper;
        }
    }

    [Fact]
    public void HelpLoadingAndTestCompRender()
    {
        Assert.Contains("Settings", Render<DesktopMode.Components.Apps.Help>().Markup);
        Assert.Contains("Loading!", Render<Loading>().Markup);
        // TestComp needs its window handed in as the win parameter.
        Assert.Contains("TestComp", Render<TestComp>(p => p.Add(c => c.win, Named("TestComp"))).Markup);
    }
}
