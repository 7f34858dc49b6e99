/*
 * Renders a tap-to-fly game inside a desktop window, drawing the sky, pipe obstacles, bird and
 * ground from the state held by a GameManager. OnInitialized creates the manager before the first
 * render. It subscribes to the manager's PropertyChanged event so that each change triggers a
 * re-render, and it sets the window model to the game's configured size. BuildRenderTree reads the
 * bird height, the obstacle list, the text and the fuel from the manager, while layout sizes come
 * from the static Conf values. A full-size layer on top sends every click to the manager's Tap.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using DesktopMode.Models;
using DesktopMode.Models.BlazyBird;

namespace DesktopMode.Components.Apps
{
    /// <summary>
    /// Blazor bird clone
    /// </summary>
    public class BlazyBird : ComponentBase
    {
        /// <summary>
        /// General parameter, specifying window/window model
        /// </summary>
        [Parameter]
        public BlazyBirdWindow win { get; set; }

        /// <summary>
        /// Manager, controlling game, uses events
        /// </summary>
        private GameManager gameManager;

        /// <summary>
        /// Model for bird css
        /// </summary>
        private string birdCss {get {return $"bottom: {gameManager.Bird.Height}px";}}

        /// <summary>
        /// Unused
        /// </summary>
        private string text { get { return gameManager.Text; } }

        /// <summary>
        /// Renders styles, sky with obstacles and bird, ground and tap area
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The style block mixes fixed CSS with sizes taken from Conf, so changing a Conf size
            // changes the bird, obstacle, background image and pipe rules without editing this
            // markup.
            builder.OpenElement(0, "style");
            builder.AddMarkupContent(1, "\r\n    .blazyBird{\r\n        width:100%;\r\n        height:100%;\r\n        left: 0;\r\n        position: relative;\r\n    }\r\n\r\n    .control-panel {\r\n        margin-bottom: 50px;\r\n    }\r\n\r\n    .sky {\r\n        background-color: lightblue;\r\n        width:100%;\r\n        height:80%;\r\n        position: absolute;\r\n        overflow:hidden;\r\n    }\r\n\r\n    .ground {\r\n        background-color:forestgreen;\r\n        position:absolute;\r\n        width:100%;\r\n        height:15%;\r\n        bottom:0;\r\n    }\r\n\r\n    .bird {\r\n        ");
            builder.AddContent(2, Conf.Width(Conf.BirdSize));
            builder.AddMarkupContent(3, "\r\n        ");
            builder.AddContent(4, Conf.Height(Conf.BirdSize));
            builder.AddMarkupContent(5, "\r\n        ");
            builder.AddContent(6, Conf.Left(Conf.BirdLeft));
            builder.AddMarkupContent(7, "\r\n        position: absolute;\r\n    }\r\n\r\n    .obstacle {\r\n        ");
            builder.AddContent(8, Conf.Width(Conf.ObsWidth));
            builder.AddMarkupContent(9, "\r\n        ");
            builder.AddContent(10, Conf.Height(Conf.ObsHeight));
            builder.AddMarkupContent(11, "\r\n        position: absolute;\r\n    }\r\n\r\n    .backimg{\r\n        ");
            builder.AddContent(12, Conf.Width(Conf.ImgWidth));
            builder.AddMarkupContent(13, "\r\n        ");
            builder.AddContent(14, Conf.Height(Conf.ImgHeight));
            builder.AddMarkupContent(15, "\r\n        ");
            builder.AddContent(16, Conf.MarginLeft(Conf.ImgMargLeft));
            builder.AddMarkupContent(17, "\r\n        ");
            builder.AddContent(18, Conf.MarginTop(Conf.ImgMargTop));
            builder.AddMarkupContent(19, "\r\n    }\r\n\r\n    .topPipe {\r\n        ");
            builder.AddContent(20, Conf.Width(Conf.TopWidth));
            builder.AddMarkupContent(21, "\r\n        background-color: green;\r\n        position: absolute;\r\n    }\r\n    .botPipe {\r\n        ");
            builder.AddContent(22, Conf.Width(Conf.BotWidth));
            builder.AddMarkupContent(23, "\r\n        background-color: green;\r\n        position: absolute;\r\n    }\r\n");
            builder.CloseElement();
            builder.AddMarkupContent(24, "\r\n\r\n");

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "blazyBird");

            builder.OpenElement(27, "h3");
            builder.AddContent(28, gameManager.Text);
            builder.CloseElement();
            builder.AddMarkupContent(29, "\r\n    ");

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "sky");
            // Every obstacle reuses sequence numbers 32 to 41 on each pass, which is how the
            // renderer expects loop output to be numbered; no key is set, so obstacles are matched
            // by their place in the list when diffing.
            foreach (ObstacleModel obstacle in gameManager.Obs)
            {
                // For example, an obstacle at 300 whose top pipe is at 0 with height 120 yields
                // "left: 300px;" and "top: 0px; height: 120px;", while the bottom pipe is placed
                // from the bottom edge of the sky.
                string obstacleCss = $"left: {obstacle.Position}px;";
                string topCss = $"top: {obstacle.TopPipe.Position}px; height: {obstacle.TopPipe.Height}px;";
                string bottomCss = $"bottom: {obstacle.BottomPipe.Position}px; height: {obstacle.BottomPipe.Height}px;";

                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "obstacle");
                builder.AddAttribute(34, "style", obstacleCss);
                builder.OpenElement(35, "div");
                builder.AddAttribute(36, "class", "topPipe");
                builder.AddAttribute(37, "style", topCss);
                builder.CloseElement();
                builder.AddMarkupContent(38, "\r\n                ");
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "botPipe");
                builder.AddAttribute(41, "style", bottomCss);
                builder.CloseElement();
                builder.CloseElement();
            }

            // The bird is a child of the sky div, so its bottom offset from birdCss is measured
            // inside the sky; the fuel value is written as text beside the image.
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "bird");
            builder.AddAttribute(44, "style", birdCss);
            builder.AddContent(45, gameManager.Fuel);
            builder.AddMarkupContent(46, "\r\n            ");
            builder.OpenElement(47, "img");
            builder.AddAttribute(48, "src", "assets/blazor.png");
            builder.AddAttribute(49, "style", Conf.Width(Conf.BirdSize));
            builder.CloseElement();
            builder.CloseElement();
            // Closes the sky div, so the ground and the tap layer below are siblings inside the
            // outer blazyBird container.
            builder.CloseElement();

            builder.AddMarkupContent(50, "\r\n    <div class=\"ground\"></div>\r\n    ");

            // This empty div is absolutely positioned over the full container and is emitted last,
            // so it sits over the game and a click anywhere reaches Tap rather than the elements
            // beneath.
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, gameManager.Tap));
            builder.AddAttribute(53, "style", "position:absolute; width:100%; height:100%; top:0; left:0;");
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Run when component is initialized
        /// Attach events, set windows size
        /// </summary>
        protected override void OnInitialized()
        {
            // BuildRenderTree dereferences the manager without null checks, and OnInitialized runs
            // before the first render, so the manager has to be created here.
            gameManager = new GameManager();

            // Each property change in the manager re-renders the component, so manager-driven
            // updates reach the screen even when they do not come from a click.
            gameManager.PropertyChanged += (o, e) => {StateHasChanged();};


            SetSize();
        }

        /// <summary>
        /// Set windows size
        /// </summary>
        private void SetSize()
        {
            // Overwrites the window model's size with the game's fixed dimensions so the window
            // fits the game area; win has to be supplied as a parameter before initialization.
            win.Width = Conf.GameWidth;
            win.Height = Conf.GameHeight;
            
        }
    }
}
