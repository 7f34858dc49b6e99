/*
 * Renders a fixed help panel: a scrollable container styled by an inline style block, holding
 * static text about the desktop environment and a list of window-handling tips. It has no
 * parameters, state or event handlers, so its output is the same on every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DesktopMode.Components.Apps
{
    /// <summary>
    /// Helptext
    /// </summary>
    public class Help : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<style>\r\n    .tipBody{\r\n        position:relative;\r\n        /*width: auto;\r\n        height: auto;*/\r\n        overflow:auto;\r\n    }\r\n</style>\r\n\r\n");
            // All help content is one markup string inserted as raw HTML rather than escaped text,
            // so changing the help means editing this literal and keeping its tags balanced.
            builder.AddMarkupContent(1, "<div class=\"tipBody\"><div class=\"info\"><p>Detta projekt är inspirerat av skrivbordsmiljöer, speciellt <a href=\"https://kde.org/plasma-desktop/\"> KDE Plasma </a>och dess fönsterhanterare KWin.</p>\r\n        <p>Fungerar bäst med Chromium-baserade webbläsare, Firefox stödjer dessvärre ej vissa funktioner</p>\r\n        <p>Byggt i Blazor med C# .NET 6</p></div>\r\n    <div class=\"features\"><ul><li>Öppna appar genom startmenyn i vänstra hörnet</li>\r\n            <li>\"Rulla upp\" fönster i dess titelrad genom att skrolla på titelraden</li>\r\n            <li>Stäng fönster genom att klicka på knappen i högra hörnet av fönstret</li>\r\n            <li>Maximera fönster genom att klicka på den vänstra knappen i högra hörnet av fönstret</li>\r\n            <li>Dra fönster genom att trycka och hålla in musknappen på titelraden</li>\r\n            <li>Gillar du inte färgerna? Ändra färgerna för alla element i \"Settings\" appen</li></ul></div>\r\n    <div class=\"info\"><p>You can bring this window up again by clicking the (?) widget at the bottom</p></div></div>");
        }
    }
}
