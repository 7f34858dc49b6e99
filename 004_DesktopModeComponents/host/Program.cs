// The start of part 004: the shortest Blazor server host, whose one page is the desktop.
// Run with --urls to choose where it listens, e.g. --urls http://127.0.0.1:5080
using DesktopMode.Host;

var builder = WebApplication.CreateBuilder(args);
// Serves the components' art and Blazor's script from the build output in any environment.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
