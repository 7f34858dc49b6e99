/*
 * Renders a memory card game from a MemManager created in OnInitialized. Each card is a grid cell
 * whose color comes from FlipCheck and whose click is passed to FlipCard. The status line, its
 * color, the flipped-card count and the score are all read from the manager on every render. A New
 * game button appears only when the status text equals the win message, and clicking it calls
 * NewGame.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using DesktopMode.Models.Memory;

namespace DesktopMode.Components.Apps
{
    public class Memory : ComponentBase
    {
        private MemManager manager;

        private string[] colors = { "red", "blue", "green", "orange", "gray", "pink", "yellow", "purple" };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\r\n    .memBody {\r\n        position: relative;\r\n        width: 100%;\r\n        height: 100%;\r\n        /*border: 2px solid green;*/\r\n    }\r\n\r\n    /*TODO:     Grid isn't centered, fml*/\r\n    .memoGrid {\r\n        position: absolute;\r\n        right: 0;\r\n        left: 10px;\r\n        display: grid;\r\n        height: 70%;\r\n        width: 100%;\r\n        /*grid-template: auto;*/\r\n        grid-template-columns: repeat(auto-fit, minmax(25%, 1fr));\r\n        grid-template-rows: repeat(auto-fit, minmax(25%, 1fr));\r\n        /*grid-gap: 5px;*/\r\n    }\r\n\r\n    .endBox {\r\n        position: absolute;\r\n        bottom: 15%;\r\n        left: 0;\r\n        right: 0;\r\n        text-align: center;\r\n    }\r\n\r\n    .mCard {\r\n        /*position:absolute;*/\r\n        right:0;\r\n        left: 0;\r\n        width: 80%;\r\n        height: 80%;\r\n        text-align: center;\r\n    }\r\n\r\n        .mCard:hover {\r\n            border: 2px solid black;\r\n            /*background-color: black;*/\r\n        }\r\n</style>\r\n\r\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "game-container");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "memBody");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "memoGrid");
            // Cards are emitted in list order with shared sequence numbers and no key, so the diff
            // matches grid cells to cards by position.
            foreach (CardModel card in manager.Cards)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "mCard");
                // Each handler captures its own card object, so a click identifies the card itself
                // rather than an index. After the handler returns, the component re-renders and
                // FlipCheck supplies the card's new color.
                builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => manager.FlipCard(card)));
                builder.AddAttribute(10, "style", "background-color: " + manager.FlipCheck(card) + ";");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n        ");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "endBox");
            builder.OpenElement(14, "h3");
            builder.AddAttribute(15, "style", "color:" + manager.StatCol + ";");
            builder.AddContent(16, manager.Status);
            builder.CloseElement();
            // The button depends on an exact string match, so the manager's status has to read
            // "You win!" character for character for the restart option to appear.
            if (manager.Status == "You win!")
            {
                builder.OpenElement(17, "button");
                builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, manager.NewGame));
                builder.AddContent(19, "New game");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(20, "\r\n        ");

            builder.OpenElement(21, "h4");
            builder.AddAttribute(22, "style", "position:absolute; bottom:0;");
            // Counts the cards whose Flipped flag is set, scanning the whole list on each render.
            builder.AddContent(23, manager.Cards.Count(c => c.Flipped));
            builder.CloseElement();
            builder.AddMarkupContent(24, "\r\n        ");

            builder.OpenElement(25, "h4");
            builder.AddAttribute(26, "style", "position:absolute; bottom:0; right:0;");
            builder.AddContent(27, manager.Score);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            manager = new MemManager();
        }
    }
}
