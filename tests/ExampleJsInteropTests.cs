/*
 * Checks that the prompt helper sends its question to the browser function
 * exampleJsFunctions.showPrompt and returns the reply it gets.
 */
using System.Threading.Tasks;
using Bunit;
using Common.Client.Blazor.Components;
using Xunit;

public class ExampleJsInteropTests : BunitContext
{
    [Fact]
    public async Task PromptReturnsTheTextTheBrowserReturns()
    {
        JSInterop.Setup<string>("exampleJsFunctions.showPrompt", "Your name?").SetResult("Ann");

        Assert.Equal("Ann", await ExampleJsInterop.Prompt(JSInterop.JSRuntime, "Your name?"));
    }
}
