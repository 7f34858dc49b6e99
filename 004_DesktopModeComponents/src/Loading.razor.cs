using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace DesktopMode.Components
{
    public partial class Loading
    {

    }
}
