/*
 * Renders a brick-breaking game whose bricks, ball, paddle and score all come from a
 * BreakoutManager created in OnInitialized. The manager's PropertyChanged event triggers a
 * re-render, so the markup is a snapshot of manager state each time. Mouse input from the control
 * pad below the play area is forwarded to the manager: releasing a button calls Start and moving
 * the mouse calls MousePos.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using DesktopMode.Models;
using DesktopMode.Models.Breakout;

namespace DesktopMode.Components.Apps
{
    public class Breakout : ComponentBase
    {
        [Parameter]
        public BreakoutWindow win { get; set; } = new BreakoutWindow();
        private BreakoutManager am;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The style block is one static markup string, so its rules never change with game
            // state; per-element positions come from inline style attributes instead.
            builder.AddMarkupContent(0, "<style>\r\n    .archBody {\r\n        /*border: 2px solid orange;*/\r\n        position: absolute;\r\n        width: 100%;\r\n        height: 100%;\r\n        top:0;\r\n        left:0;\r\n    }\r\n\r\n    .playArea {\r\n        position: relative;\r\n        width: 100%;\r\n        height: 80%;\r\n        /*bottom: 100px;*/\r\n        top:0;\r\n        left:0;\r\n        /*border:1px dashed yellow;*/\r\n    }\r\n\r\n    .interactBox {\r\n        position: absolute;\r\n        background-color: green;\r\n        width: 50px;\r\n        height: 50px;\r\n    }\r\n\r\n    .breakBar {\r\n        position: absolute;\r\n        width: 50px;\r\n        height: 5px;\r\n        left: 45%;\r\n        bottom: 0;\r\n        background-color: gray;\r\n    }\r\n\r\n    .controlPad {\r\n        position: relative;\r\n        width: 100%;\r\n        height: 100px;\r\n        border: 1px dashed white;\r\n        /*bottom: 0;*/\r\n    }\r\n\r\n    .ball {\r\n        position: absolute;\r\n        width: 10px;\r\n        height: 10px;\r\n        background-color: green;\r\n    }\r\n\r\n    .cellGrid {\r\n        position: relative;\r\n        width: 100%;\r\n        /*display: grid;\r\n        grid-template-columns: repeat(12, auto);\r\n        grid-gap: 1px;*/\r\n    }\r\n\r\n    .cell {\r\n        position:absolute;\r\n        width: 25px;\r\n        height: 10px;\r\n        /*background-color: cyan;*/\r\n    }\r\n</style>\r\n\r\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "game-container");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "playArea");
            // The null check lets rendering go ahead before the manager has a brick list; the ball
            // and the bar are drawn either way.
            if (am.Cells != null)
            {
                foreach (Cell cell in am.Cells)
                {
                    builder.OpenElement(5, "div");
                    builder.AddAttribute(6, "class", "cell");
                    // A cell's style is its positioning CSS and its color CSS joined by a space,
                    // so for the second part to be read as its own declaration, the first has to
                    // end with a semicolon.
                    builder.AddAttribute(7, "style", cell.CSS + " " + cell.Color);
                    builder.CloseElement();
                }
            }
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "ball");
            // Ball and bar positions arrive from the manager as ready-made style strings rather
            // than as numbers.
            builder.AddAttribute(10, "style", am.Ball.Position);
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n            ");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "breakBar");
            builder.AddAttribute(14, "style", am.Bar.Position);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(15, "\r\n        ");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "controlPad");
            // The control pad shows nothing but a dashed border, so it serves only as an input
            // surface whose mouse events go straight to the manager's methods.
            builder.AddAttribute(18, "onmouseup", EventCallback.Factory.Create<MouseEventArgs>(this, am.Start));
            builder.AddAttribute(19, "onmousemove", EventCallback.Factory.Create<MouseEventArgs>(this, am.MousePos));
            builder.CloseElement();
            builder.AddMarkupContent(20, "\r\n        ");

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "scoreBox");
            builder.OpenElement(23, "h3");
            builder.AddContent(24, am.Score.ToString());
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            am = new BreakoutManager();

            // Each property change in the manager re-renders the component, so updates the manager
            // makes outside a mouse event still reach the screen.
            am.PropertyChanged += (o, e) =>
            {
                StateHasChanged();
            };

        }
    }


}
