using Blazored.Modal;
using Example.Components;

var builder = WebApplication.CreateBuilder(args);
// Serves the library's scripts and styles from the build output, not only in Development.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddScoped(_ => new HttpClient());
builder.Services.AddBlazoredModal();

var app = builder.Build();

app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();
