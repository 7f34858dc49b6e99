/*
 * Max maximizes the bound Win first and then passes the same window to WM.PropChanged, so that
 * call sees its new state.
 */
using DesktopMode.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace DesktopMode.Components
{
    public partial class MaxBtn
    {
        [Parameter]
        public DesktopWindow Win { get; set; }

        [Parameter]
        public DesktopManager DM { get; set; }

        private void Max()
        {
            Win.Maximize();
            WM.PropChanged(Win);
        }
    }
}
