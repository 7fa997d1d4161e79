/*
 * Multi-step wizard: child pages reach it through the cascade and register with AddPage, and it
 * renders a row of step titles, the child content, then Previous and Next buttons. _pages and
 * _steps grow together, so index i in one matches index i in the other, and the step whose page is
 * ActivePage is marked active. Previous steps back without conditions, while Next first asks the
 * active page whether it is complete.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MitaLix.Common.Client.Blazor.Components.Wizard.Entity;

namespace MitaLix.Common.Client.Blazor.Components.Wizard
{
    /// <summary>
    /// Shows the CmpWizardPage declared inside it one at a time, with a step for each page and
    /// Previous and Next buttons; Next moves on only from a complete page.
    /// </summary>
    public class CmpWizard : ComponentBase
    {
        private readonly List<CmpWizardPage> _pages = new List<CmpWizardPage>();
        /// <summary>
        /// Each step copies the page's title at registration, so a later change to the page's Title
        /// is not shown.
        /// </summary>
        private readonly List<WizardStep> _steps = new List<WizardStep>();

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Changed only by AddPage, GoPrevious and GoNext; null until the first page registers.
        /// </summary>
        public CmpWizardPage ActivePage { get; private set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "ul");
            __builder.AddAttribute(1, "class", "nav nav-pills");
            // Loops over _steps but also indexes _pages, relying on AddPage adding to both lists
            // together.
            for (var i = 0; i < _steps.Count; i++)
            {
                __builder.OpenElement(2, "li");
                __builder.AddAttribute(3, "class", "nav-item nav-link " + (_pages[i] == ActivePage ? "active" : ""));
                __builder.AddContent(4, _steps[i].Title);
                __builder.CloseElement();
            }
            __builder.CloseElement();

            __builder.OpenComponent<CascadingValue<CmpWizard>>(5);
            __builder.AddAttribute(6, "Value", this);
            __builder.AddAttribute(7, "ChildContent", ChildContent);
            __builder.CloseComponent();

            __builder.OpenElement(8, "div");
            __builder.OpenElement(9, "button");
            __builder.AddAttribute(10, "type", "button");
            __builder.AddAttribute(11, "class", "btn btn-secondary");
            __builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoPrevious));
            __builder.AddContent(13, "Previous");
            __builder.CloseElement();
            __builder.OpenElement(14, "button");
            __builder.AddAttribute(15, "type", "button");
            __builder.AddAttribute(16, "class", "btn btn-primary");
            __builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GoNext));
            __builder.AddContent(18, "Next");
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Registers a page in declaration order and returns its number, starting at 1; the first
        /// page becomes the active one.
        /// </summary>
        public int AddPage(CmpWizardPage page)
        {
            _pages.Add(page);
            _steps.Add(new WizardStep { Title = page.Title });
            if (_pages.Count == 1)
                ActivePage = page;
            StateHasChanged();
            // The count after adding is the page's number: the third page to register gets 3, and
            // a page added twice gets two numbers.
            return _pages.Count;
        }

        private void GoPrevious()
        {
            // With no pages IndexOf gives -1, and on the first page it gives 0; in both cases
            // index > 0 fails and nothing changes.
            var index = _pages.IndexOf(ActivePage);
            if (index > 0)
                ActivePage = _pages[index - 1];
        }

        private void GoNext()
        {
            var index = _pages.IndexOf(ActivePage);
            // The bound check runs first, so CheckIfPageIsComplete is never called on the last
            // page; with three pages and the second active, 1 < 2 holds and the page decides. With
            // no pages, -1 < -1 fails and the null ActivePage is never touched.
            if (index < _pages.Count - 1 && ActivePage.CheckIfPageIsComplete())
                ActivePage = _pages[index + 1];
        }
    }
}
