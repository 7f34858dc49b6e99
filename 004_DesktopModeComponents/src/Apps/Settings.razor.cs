using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using DesktopMode.Models;
namespace DesktopMode.Components.Apps
{
    /// <summary>
    /// Personlization settings
    /// </summary>
    public class Settings : ComponentBase
    {
        /// <summary>
        /// bool for showing of not background selector is used
        /// </summary>
        bool change = false;

        /// <summary>
        /// General parameter, specifying Desktop Model
        /// </summary>
        [Parameter] public DesktopManager dm { get; set; }

        /// <summary>
        /// Renders styles and the window settings component
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Settings page renders only the WinSet component; the background selector helpers
            // below take no part in this render.
            builder.AddMarkupContent(0, "<style>\r\n    .setBody {\r\n        position: relative;\r\n        /*height:100%;\r\n                                width:auto;*/\r\n        /*overflow: auto;*/\r\n    }\r\n\r\n    .darkTheme {\r\n        position: relative;\r\n        height: 70px;\r\n        border: dashed 1px gray;\r\n    }\r\n\r\n    .lightTheme {\r\n        position: relative;\r\n        height: 70px;\r\n        border: dashed 1px gray;\r\n    }\r\n\r\n    .changeBackground {\r\n        position: relative;\r\n        width: 25vh;\r\n    }\r\n\r\n        .changeBackground .sImg, .changeBtn {\r\n            position: absolute;\r\n            text-align: center;\r\n            height: 100%;\r\n            width: 100%;\r\n        }\r\n\r\n    .changeBtn {\r\n        margin: auto;\r\n    }\r\n</style>\r\n\r\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "setBody");
            builder.OpenComponent<WinSet>(3);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Control if background selector is show/hidden
        /// </summary>
        private void ChangeWP()
        {
            // Flips change between true and false on each call.
            if (change)
            {
                change = false;
                return;
            }

            change = true;
        }

        /// <summary>
        /// Launches the background selector via WM
        /// </summary>
        private void LaunchWP()
        {
            try
            {
                // Looks up the selector window by name without regard to case; if none matches,
                // FirstOrDefault gives null to LaunchApp and any exception is only written to the
                // console.
                WM.LaunchApp(WM.Windows.Where(w => w.Name.ToLower()== "wpselect").FirstOrDefault());
            }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }

        /// <summary>
        /// Invoke HasChanged on app to update/rerender 
        /// </summary>
        private void Apply()
        {
            // StateHasChanged is marshalled through InvokeAsync so it runs on the renderer's
            // context even when Apply is called from elsewhere.
            InvokeAsync(()=>{StateHasChanged();});
        }
    }
}
