/*
 * Renders a Bootstrap button group with one button per registered tab page, then cascades itself
 * to its child content so the pages inside can reach it. Pages join through AddPage, and a click
 * on a button sets ActivePage, which decides which button is drawn as primary.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Common.Client.Blazor.Components.TabControl
{
    /// <summary>
    /// Shows one button per CmpTabPage declared inside it; a click makes that page the active one.
    /// </summary>
    public class CmpTabControl : ComponentBase
    {
        /// <summary>
        /// Kept in registration order, so buttons appear in the order AddPage was called; nothing
        /// stops a page from being added twice and getting two buttons.
        /// </summary>
        private readonly List<CmpTabPage> _pages = new List<CmpTabPage>();

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        public CmpTabPage ActivePage { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "btn-group");
            __builder.AddAttribute(2, "role", "group");
            foreach (var page in _pages)
            {
                __builder.OpenElement(3, "button");
                __builder.AddAttribute(4, "type", "button");
                __builder.AddAttribute(5, "class", "btn " + (page == ActivePage ? "btn-primary" : "btn-secondary"));
                // foreach gives each iteration its own page variable, so each button activates its
                // own page; using this as the receiver re-renders the control after the click.
                __builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ActivePage = page));
                __builder.AddContent(7, page.Text);
                __builder.CloseElement();
            }
            __builder.CloseElement();

            // The buttons are rendered before the cascaded content, so they always sit above the
            // pages.
            __builder.OpenComponent<CascadingValue<CmpTabControl>>(8);
            __builder.AddAttribute(9, "Value", this);
            __builder.AddAttribute(10, "ChildContent", ChildContent);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Pages register in declaration order; the first becomes the active page.
        /// </summary>
        public void AddPage(CmpTabPage page)
        {
            _pages.Add(page);
            if (_pages.Count == 1)
                ActivePage = page;
            // Adding to _pages does not render by itself, so a render is requested to show the new
            // button.
            StateHasChanged();
        }
    }
}
