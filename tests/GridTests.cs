/*
 * Drives the generic grid over integer lists like a user and checks the rows and page buttons
 * shown after pager clicks, checkbox changes and a new item list.
 */
using System.Collections.Generic;
using System.Linq;
using Bunit;
using MitaLix.Common.Client.Blazor.Components.Grid;
using Xunit;

public class GridTests : BunitContext
{
    public GridTests()
    {
        // Loose mode answers the grid's unplanned JavaScript calls with default results instead of
        // failing.
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    /// <summary>
    /// Two items per page and a window of three page buttons; each cell gets class n so Rows can
    /// find it.
    /// </summary>
    private IRenderedComponent<CmpGrid<int>> RenderGrid(IList<int> items) =>
        Render<CmpGrid<int>>(ps => ps
            .Add(p => p.Items, items)
            .Add(p => p.NumPerPage, 2)
            .Add(p => p.PageSize, 3)
            .Add(p => p.ShowChecks, true)
            .Add(p => p.GridHeader, "<th>N</th>")
            .Add(p => p.GridRow, item => $"<td class=\"n\">{item}</td>"));

    private static string[] Rows(IRenderedComponent<CmpGrid<int>> cut) => cut.FindAll("td.n").Select(td => td.TextContent).ToArray();

    /// <summary>
    /// Pager buttons without Previous and Next; the current page reads as its number followed by
    /// (current).
    /// </summary>
    private static string[] PageButtons(IRenderedComponent<CmpGrid<int>> cut) =>
        cut.FindAll("button.page-link").Select(b => b.TextContent).Where(t => t != "Previous" && t != "Next").ToArray();

    private static void ClickPager(IRenderedComponent<CmpGrid<int>> cut, string text) =>
        cut.FindAll("button.page-link").First(b => b.TextContent == text).Click();

    [Fact]
    public void PagesThroughItemsWithASlidingPageWindow()
    {
        var cut = RenderGrid(Enumerable.Range(1, 12).ToList());

        JSInterop.VerifyInvoke("jsFunctionsCore.loadCss");
        Assert.Equal(new[] { "1", "2" }, Rows(cut));
        Assert.Equal(new[] { "1(current)", "2", "3" }, PageButtons(cut));

        // Next, then 3, then Next reach page 4 of six, which slides the window to start at 2.
        ClickPager(cut, "Next");
        ClickPager(cut, "3");
        ClickPager(cut, "Next");
        Assert.Equal(new[] { "7", "8" }, Rows(cut));
        Assert.Equal(new[] { "2", "3", "4(current)" }, PageButtons(cut));

        ClickPager(cut, "2");
        // From page 2 the first Previous reaches page 1 and the second leaves it there.
        ClickPager(cut, "Previous");
        ClickPager(cut, "Previous");
        Assert.Equal(new[] { "1", "2" }, Rows(cut));
        Assert.Equal(new[] { "1(current)", "2", "3" }, PageButtons(cut));

        // Five clicks reach the last page 6; the sixth leaves it there.
        for (var i = 0; i < 6; i++) ClickPager(cut, "Next");
        Assert.Equal(new[] { "11", "12" }, Rows(cut));
        Assert.Equal(new[] { "4", "5", "6(current)" }, PageButtons(cut));
    }

    [Fact]
    public void RowAndHeaderChecksAndNewItemsResetPagingAndChecks()
    {
        var cut = RenderGrid(Enumerable.Range(1, 6).ToList());

        cut.FindAll("tbody input[type=checkbox]")[1].Change(true);
        Assert.Equal(new[] { false, true }, cut.FindAll("tbody input[type=checkbox]").Select(c => c.HasAttribute("checked")));

        // The header check marks every item, not just the shown page, as the rows on page 3 prove.
        cut.Find("thead input[type=checkbox]").Change(true);
        ClickPager(cut, "3");
        Assert.Equal(new[] { "5", "6" }, Rows(cut));
        Assert.All(cut.FindAll("tbody input[type=checkbox]"), c => Assert.True(c.HasAttribute("checked")));

        // New items send the grid back to page 1 and clear all checks; three items make two pages.
        cut.Render(ps => ps.Add(p => p.Items, new List<int> { 10, 20, 30 }));
        Assert.Equal(new[] { "10", "20" }, Rows(cut));
        Assert.Equal(new[] { "1(current)", "2" }, PageButtons(cut));
        Assert.DoesNotContain(cut.FindAll("input[type=checkbox]"), c => c.HasAttribute("checked"));
    }
}
