/*
 * bUnit tests for CmpAnchorLink: an in-page href such as #details makes a click ask JavaScript to
 * scroll to that element and then invoke the click callback, while an href without a hash does
 * neither.
 */
using System;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MitaLix.Common.Client.Blazor.Components.Common;
using Xunit;

public class AnchorLinkTests : BunitContext
{
    public AnchorLinkTests()
    {
        // Loose mode lets unplanned JavaScript calls succeed while still recording them, so
        // VerifyInvoke can check them.
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    private (IRenderedComponent<CmpAnchorLink> Link, Func<int> Clicks) RenderLink(string href)
    {
        var clicks = 0;
        var cut = Render<CmpAnchorLink>(ps => ps
            .AddUnmatched("href", href)
            .Add(p => p.OnClickCallback, (MouseEventArgs _) => clicks++)
            .AddChildContent("Go"));
        // A reader is returned rather than the count, so each assertion sees clicks made after
        // rendering.
        return (cut, () => clicks);
    }

    [Fact]
    public void AnInPageLinkScrollsToItsTargetAndCallsBack()
    {
        var (cut, clicks) = RenderLink("#details");

        cut.Find("a").Click();

        // The element id is passed without its leading #.
        Assert.Equal("details", JSInterop.VerifyInvoke("anchorLink.scrollIntoView").Arguments[0]);
        Assert.Equal(1, clicks());
    }

    [Fact]
    public void ALinkWithoutAHashDoesNeither()
    {
        var (cut, clicks) = RenderLink("/orders");

        cut.Find("a").Click();

        JSInterop.VerifyNotInvoke("anchorLink.scrollIntoView");
        Assert.Equal(0, clicks());
    }
}
