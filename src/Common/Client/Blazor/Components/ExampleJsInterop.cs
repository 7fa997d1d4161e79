/*
 * Forwards a message to the browser function exampleJsFunctions.showPrompt through the given
 * IJSRuntime and returns its string result.
 */
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace Common.Client.Blazor.Components
{
    public class ExampleJsInterop
    {
        public static ValueTask<string> Prompt(IJSRuntime jsRuntime, string message)
        {
            return jsRuntime.InvokeAsync<string>("exampleJsFunctions.showPrompt", message);
        }
    }
}
