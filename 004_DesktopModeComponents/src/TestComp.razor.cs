/*
 * Copies the bound window's Name into test once, at initialization, so win must already be set by
 * then.
 */
using DesktopMode.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace DesktopMode.Components
{
    public partial class TestComp
    {
        string test = "";
        [Parameter]
        public DesktopWindow win { get; set; }

        protected override void OnInitialized()
        {
            test = win.Name;
        }
    }
}
