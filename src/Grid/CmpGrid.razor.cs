/*
 * Renders a generic table with an optional checkbox on each row and a pager that shows a sliding
 * window of numbered page buttons. Assigning Items goes through ResetList, which returns to page
 * 1, slices the first page into ItemList, recomputes totalPages and the button window, and
 * allocates one check flag per item. A pager click calls updateList, which slices Items again for
 * the chosen page and moves the startPage–endPage window only when that page falls outside it. Row
 * checkboxes bind to _rowChecks by each item's position in the full list, and the header checkbox
 * reads and writes every flag at once through _allChecked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace MitaLix.Common.Client.Blazor.Components.Grid
{
    public class CmpGrid<TableItem> : ComponentBase
    {
        /// <summary>
        /// curPage is 1-based, and startPage and endPage bound the window of numbered buttons,
        /// which is at most PageSize wide.
        /// </summary>
        private int totalPages;
        private int curPage;
        private int startPage;
        private int endPage;
        /// <summary>
        /// Backing list for Items, while ItemList holds only the current page's slice of it.
        /// </summary>
        private IList<TableItem> _items;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "table");
            __builder.OpenElement(1, "thead");
            __builder.OpenElement(2, "tr");
            __builder.AddAttribute(3, "class", "jsgrid-grid-header");
            // The header checkbox appears only when the current page has at least one row.
            if (ShowChecks && ItemList != null && ItemList.Count() > 0)
            {
                __builder.OpenElement(4, "th");
                __builder.OpenElement(5, "input");
                __builder.AddAttribute(6, "type", "checkbox");
                __builder.AddAttribute(7, "checked", BindConverter.FormatValue(_allChecked));
                // The binder writes through the _allChecked setter, which sets the flags of all
                // items, including rows on other pages.
                __builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, value => _allChecked = value, _allChecked));
                __builder.SetUpdatesAttributeName("checked");
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.AddContent(9, GridHeader);
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.OpenElement(10, "tbody");
            if (ItemList != null)
            {
                foreach (var item in ItemList)
                {
                    // The index is the item's position in the full list, not on the page, so
                    // duplicate items share the flag of their first occurrence.
                    var ind = Items.IndexOf(item);
                    __builder.OpenElement(11, "tr");
                    __builder.AddAttribute(12, "class", "jsgrid-row-item");
                    if (ShowChecks)
                    {
                        __builder.OpenElement(13, "td");
                        // _rowChecks is rebuilt only in ResetList, so an index past its end
                        // renders a blank cell instead of a checkbox.
                        if (_rowChecks != null && _rowChecks.Length > ind)
                        {
                            __builder.OpenElement(14, "input");
                            __builder.AddAttribute(15, "type", "checkbox");
                            __builder.AddAttribute(16, "checked", BindConverter.FormatValue(_rowChecks[ind]));
                            // ind is declared inside the loop body, so each binder updates the
                            // flag of its own row.
                            __builder.AddAttribute(17, "onchange", EventCallback.Factory.CreateBinder(this, value => _rowChecks[ind] = value, _rowChecks[ind]));
                            __builder.SetUpdatesAttributeName("checked");
                            __builder.CloseElement();
                        }
                        else
                        {
                            __builder.AddMarkupContent(18, "<span>&nbsp;</span>");
                        }
                        __builder.CloseElement();
                    }
                    __builder.AddContent(19, GridRow.Invoke(item));
                    __builder.CloseElement();
                }
            }
            __builder.CloseElement();
            __builder.CloseElement();

            // The pager is drawn only for more than one page, and a null list counts as one page.
            if (totalPages > 1)
            {
                __builder.OpenElement(20, "nav");
                __builder.AddAttribute(21, "aria-label", "...");
                __builder.AddAttribute(22, "style", "padding-top: 8px;");
                __builder.OpenElement(23, "ul");
                __builder.AddAttribute(24, "class", "pagination");

                __builder.OpenElement(25, "li");
                __builder.AddAttribute(26, "class", "page-item " + (curPage > 1 ? "" : "disabled"));
                __builder.AddAttribute(27, "style", "padding-right: 4px;");
                __builder.OpenElement(28, "button");
                __builder.AddAttribute(29, "class", "page-link");
                // The disabled class only styles the item; updateList ignores a page outside 1 to
                // totalPages, so the click does nothing on page 1.
                __builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => updateList(curPage - 1)));
                __builder.AddContent(31, "Previous");
                __builder.CloseElement();
                __builder.CloseElement();

                // The ellipsis marks pages hidden before the window, and the one after the loop
                // marks pages hidden after it.
                if (startPage > 1)
                {
                    __builder.AddMarkupContent(32, "<li class=\"page-item\" style=\"pointer-events: none;\"><span class=\"page-link\" style=\"border-top: none; border-bottom: none; border-left: none;\">...</span></li>");
                }

                for (var page = startPage; page <= endPage; page++)
                {
                    // The for-loop variable is shared across iterations, so this copy is needed.
                    // Without it every button would capture the final value endPage + 1.
                    var currentPage = page;
                    __builder.OpenElement(33, "li");
                    __builder.AddAttribute(34, "class", "page-item " + (currentPage == curPage ? "active" : ""));
                    __builder.OpenElement(35, "button");
                    __builder.AddAttribute(36, "class", "page-link");
                    __builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => updateList(currentPage)));
                    __builder.AddContent(38, currentPage);
                    if (currentPage == curPage)
                    {
                        __builder.AddMarkupContent(39, "<span class=\"sr-only\">(current)</span>");
                    }
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                if (endPage < totalPages)
                {
                    __builder.AddMarkupContent(40, "<li class=\"page-item\" style=\"pointer-events: none;\"><span class=\"page-link\" style=\"border-top: none; border-bottom: none; border-right: none;\">...</span></li>");
                }

                __builder.OpenElement(41, "li");
                __builder.AddAttribute(42, "class", "page-item " + (curPage < totalPages ? "" : "disabled"));
                __builder.AddAttribute(43, "style", "padding-left: 4px;");
                __builder.OpenElement(44, "button");
                __builder.AddAttribute(45, "class", "page-link");
                __builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => updateList(curPage + 1)));
                __builder.AddContent(47, "Next");
                __builder.CloseElement();
                __builder.CloseElement();

                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        private bool _allChecked
        {
            get
            {
                // The header checkbox is checked only when every row is checked.
                return (_rowChecks != null && _rowChecks.Length > 0) ? _rowChecks.All(c => c) : false;
            }

            // With no flags the setter does nothing and skips the re-render.
            set
            {
                if (_rowChecks != null && _rowChecks.Length >= 1)
                {
                    for (var i = 0; i < _rowChecks.Length; i++) _rowChecks[i] = value;

                    StateHasChanged();
                }
            }
        }

        [Parameter] public int PageSize { get; set; }
        [Parameter] public bool ShowChecks { get; set; }
        [Parameter] public RenderFragment GridHeader { get; set; }
        [Parameter] public RenderFragment<TableItem> GridRow { get; set; }
        /// <summary>
        /// Every assignment, even of the same list, goes through ResetList. That returns the grid
        /// to page 1 and clears all checks.
        /// </summary>
        [Parameter] public IList<TableItem> Items { get { return _items; } set { ResetList(value); } }
        [Parameter] public int NumPerPage { get; set; }

        private IEnumerable<TableItem> ItemList { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await jsRuntime.InvokeVoidAsync("jsFunctionsCore.loadCss", "_content/Common.Client.Blazor.Components/css/Grid/grid.css");

            // The defaults give 5 rows per page and 3 page buttons.
            if (NumPerPage < 1) NumPerPage = 5;
            if (PageSize < 1) PageSize = 3;

            // The Items setter ran before the defaults above were applied, when NumPerPage could
            // still be 0 and Take(0) gave an empty page, so the slicing is done again here.
            ResetList(_items);
        }

        void ResetList(IList<TableItem> items)
        {
            curPage = 1;
            _items = items;
            // curPage was just set to 1, so this skips nothing and takes the first NumPerPage
            // items.
            ItemList = _items == null ? null : _items.Skip((curPage - 1) * NumPerPage).Take(NumPerPage);
            // Decimal division keeps the fraction for Ceiling, and Max(1, …) avoids division by
            // zero. For example, 23 items with NumPerPage 5 give Ceiling(4.6) = 5 pages.
            totalPages = _items == null ? 1 : (int)System.Math.Ceiling((decimal)(_items.Count()) / System.Math.Max(1, NumPerPage));

            // All flags start false, one for each item in the full list.
            _rowChecks = _items == null ? new bool[0] : new bool[_items.Count()];

            startPage = 1;
            // With 5 pages and PageSize 3 the window is 1 to 3.
            endPage = System.Math.Min(startPage + PageSize - 1, totalPages);
            // An empty list gives 0 pages and so endPage 0, and this keeps the window at least one
            // button wide.
            if (endPage < 1) endPage = 1;
            StateHasChanged();
        }

        public void updateList(int currentPage)
        {
            // Out-of-range pages return without re-rendering, for example Previous on page 1 or
            // Next on the last page.
            if (Items == null || currentPage < 1 || currentPage > totalPages) return;

            ItemList = Items.Skip((currentPage - 1) * NumPerPage).Take(NumPerPage);
            curPage = currentPage;

            // Outside the window, the window slides by the distance needed. With the window at
            // 2–4, Previous from page 2 gives startPage 1 and endPage min(3, 5) = 3.
            if (curPage < startPage)
            {
                startPage = curPage;
                endPage = System.Math.Min(startPage + PageSize - 1, totalPages);
            }
            else if (curPage > endPage)
            {
                // With 5 pages, PageSize 3 and the window at 1–3, Next to page 4 gives endPage 4
                // and startPage 2.
                endPage = curPage;
                startPage = endPage - PageSize + 1;
            }

            StateHasChanged();
        }

        /// <summary>
        /// Works like the _allChecked setter, but it re-renders even when there are no rows.
        /// </summary>
        void CheckAllRows(bool check)
        {
            for (var i = 0; i < _rowChecks.Length; i++) _rowChecks[i] = check;
            StateHasChanged();
        }

        [Inject]
        IJSRuntime jsRuntime { get; set; }

        /// <summary>
        /// One flag for each item of Items, indexed by position in the full list, so checks persist
        /// across page changes until ResetList runs again.
        /// </summary>
        private bool[] _rowChecks = new bool[0];
    }
}
