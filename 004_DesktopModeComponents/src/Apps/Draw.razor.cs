/*
 * Renders a pixel drawing pad backed by one DrawManager. It has a toolbar for canvas width, height
 * and cell resolution, a canvas made of absolutely positioned cells, and a row of color swatches.
 * The toolbar inputs write straight into the manager through two-way binding, and the New button
 * calls SetCanvas. Mouse buttons on the canvas toggle drawing, a transparent overlay reports
 * pointer moves to MousePos, and a swatch click selects a brush through NewBrush.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using DesktopMode.Models.DrawPad;

namespace DesktopMode.Components.Apps
{
    public class Draw : ComponentBase
    {
        private DrawManager drawManager;

        private int width;
        private int height;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\r\n    .drawBody {\r\n        position: relative;\r\n        width: 100%;\r\n        height: 100%;\r\n    }\r\n\r\n    .toolBar {\r\n        height: 50px;\r\n        width: 100%;\r\n    }\r\n\r\n    .setWidthHeight {\r\n        position: relative;\r\n        top: 0px;\r\n    }\r\n\r\n    .canvas {\r\n        position: relative;\r\n        top: 50px;\r\n        left: 20px;\r\n        border: 1px red solid;\r\n    }\r\n\r\n    .newCanvas {\r\n        border: 1px solid black;\r\n        width: auto;\r\n    }\r\n\r\n    .drawCell {\r\n        position: absolute;\r\n        /*border:1px black solid;*/\r\n    }\r\n</style>\r\n\r\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "drawBody");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "toolBar");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "setWidthHeight");
            builder.OpenElement(7, "p");

            builder.AddMarkupContent(8, "\r\n                Width:");
            builder.OpenElement(9, "input");
            builder.AddAttribute(10, "type", "number");
            // This pair follows the generated form of two-way binding: the value is formatted with
            // the invariant culture, and the change binder parses it back the same way and writes
            // it into the manager. SetUpdatesAttributeName marks the value attribute as the one
            // the handler updates.
            builder.AddAttribute(11, "value", BindConverter.FormatValue(drawManager.Width, CultureInfo.InvariantCulture));
            builder.AddAttribute(12, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => drawManager.Width = value, drawManager.Width, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.AddMarkupContent(13, "\r\n                Height:");
            builder.OpenElement(14, "input");
            builder.AddAttribute(15, "type", "number");
            builder.AddAttribute(16, "value", BindConverter.FormatValue(drawManager.Height, CultureInfo.InvariantCulture));
            builder.AddAttribute(17, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => drawManager.Height = value, drawManager.Height, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.AddMarkupContent(18, "\r\n                Res:");
            builder.OpenElement(19, "input");
            // The slider limits resolution to 5 through 25 in the browser; unlike width and
            // height, it is bound with the overloads that take no culture argument.
            builder.AddAttribute(20, "type", "range");
            builder.AddAttribute(21, "min", "5");
            builder.AddAttribute(22, "max", "25");
            builder.AddAttribute(23, "value", BindConverter.FormatValue(drawManager.Resolution));
            builder.AddAttribute(24, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => drawManager.Resolution = value, drawManager.Resolution));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            // The printed resolution follows the binding, which listens to onchange, so it updates
            // when the slider is released rather than while it is dragged.
            builder.AddContent(25, drawManager.Resolution);

            builder.AddMarkupContent(26, "\r\n                ");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "newCanvas");
            // Clicking New asks the manager to set up a canvas; the cells below are read from
            // drawManager.Canvas on each render.
            builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, drawManager.SetCanvas));
            builder.AddContent(30, "New");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(31, "\r\n    ");

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "canvas");
            // Mouse down and mouse up both call Toggle, which takes the button's state from the
            // event, so drawing is on while the button is held; a release outside the canvas is
            // caught by the next move, which reports the button up.
            builder.AddAttribute(34, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, drawManager.Toggle));
            builder.AddAttribute(35, "onmouseup", EventCallback.Factory.Create<MouseEventArgs>(this, drawManager.Toggle));
            // The canvas element takes its size from the manager's Canvas.Css, and each cell is
            // drawn as a child div with its own inline style.
            builder.AddAttribute(36, "style", drawManager.Canvas.Css());
            // Cells reuse sequence numbers 37 to 39 on every pass and have no key, so the diff
            // matches them by order.
            foreach (DrawCell cell in drawManager.Canvas.Cells)
            {
                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "drawCell");
                builder.AddAttribute(39, "style", cell.Css());
                builder.CloseElement();
            }
            // The overlay comes after the cells and is absolutely positioned over the whole
            // canvas, so it lies on top of them. Mouse moves are read from the overlay, while
            // button presses on it still bubble up to the canvas's Toggle handlers.
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "overlay");
            builder.AddAttribute(42, "onmousemove", EventCallback.Factory.Create<MouseEventArgs>(this, drawManager.MousePos));
            builder.AddAttribute(43, "style", "position:absolute; width: 100%; height: 100%; border:1px green dashed;");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(44, "\r\n    ");

            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "colorPick");
            foreach (string color in drawManager.Colors)
            {
                // For example, the color red gives "background-color: red; width:10px;
                // aspect-ratio:1;", a 10 pixel square swatch.
                string colorCss = "background-color: " + color + "; width:10px; aspect-ratio:1;";
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "color");
                // A foreach variable is fresh in each iteration, so each lambda captures its own
                // color, and every swatch passes that color, with the value 1, to NewBrush.
                builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => drawManager.NewBrush(color, 1)));
                builder.AddAttribute(50, "style", colorCss);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // The first render reads Width, Height, Resolution, Canvas and Colors from the manager
            // without null checks, so it has to be created here, before that render.
            drawManager = new DrawManager();
        }
    }
}
