/*
 * Tests the query-string and login-redirect helpers on the navigation manager, reading values both
 * from the manager and from the parameter list it returns.
 */
using System;
using System.Linq;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MitaLix.Common.Client.Blazor.Components.Helpers;
using Xunit;

public class WebExtensionTests : BunitContext
{
    private NavigationManager NavigateTo(string uri)
    {
        var navigation = Services.GetRequiredService<NavigationManager>();
        navigation.NavigateTo(uri);
        return navigation;
    }

    [Fact]
    public void ReadsTheQueryOfTheCurrentAddress()
    {
        var guid = Guid.NewGuid();
        var navigation = NavigateTo($"orders?id=7&flag=true&name=Ann&guid={guid}&bad=12a");

        // Pairs come back in the order the names were asked for, with a null value for an absent
        // name.
        var parameters = navigation.GetQueryStringParameters("id", "flag", "name", "guid", "missing");

        Assert.Equal(new[] { ("id", "7"), ("flag", "true"), ("name", "Ann"), ("guid", guid.ToString()), ("missing", (string)null) },
            parameters.Select(p => (p.Name, p.Value)));
        Assert.Equal("Ann", navigation.GetQueryStringParameter("name"));
        Assert.Equal(7, navigation.GetQueryStringParameterInt("id"));
        // 12a fails to parse as an int and yields 0, just as a value that is not a Guid yields
        // null.
        Assert.Equal(0, navigation.GetQueryStringParameterInt("bad"));
        Assert.Equal(guid, navigation.GetQueryStringParameterGuid("guid"));
        Assert.Null(navigation.GetQueryStringParameterGuid("name"));

        // Lookups in the returned list ignore the case of the name, and an absent name gives an
        // empty string rather than null.
        Assert.Equal(7, parameters.GetQueryStringParameterInt("ID"));
        Assert.True(parameters.GetQueryStringParameterBool("Flag"));
        Assert.Equal("Ann", parameters.GetQueryStringParameterString("NAME"));
        Assert.Equal(string.Empty, parameters.GetQueryStringParameterString("missing"));
        Assert.Equal(guid, parameters.GetQueryStringParameterGuid("Guid"));
        Assert.Null(parameters.GetQueryStringParameterGuid("missing"));
    }

    /// <summary>
    /// Only a site-relative redirect is kept; an absolute address to another host, or no redirect
    /// at all, falls back to the root.
    /// </summary>
    [Theory]
    [InlineData("login?redirectUri=/orders/5", "/orders/5")]
    [InlineData("login?redirectUri=https://other.example/orders", "/")]
    [InlineData("login", "/")]
    public void GetLoginRedirectUriKeepsOnlyASameSiteRedirect(string address, string expected)
    {
        Assert.Equal(expected, NavigateTo(address).GetLoginRedirectUri());
    }
}
