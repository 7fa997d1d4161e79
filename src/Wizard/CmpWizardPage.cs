/*
 * Blazor wizard page that registers itself with an enclosing CmpWizard. It renders its child
 * content inside a div that is visible only while it is the parent's active page. Inactive pages
 * stay rendered but are hidden with display none, so their content keeps its state while the user
 * moves between pages. The parent can call CheckIfPageIsComplete, which lets an optional handler
 * decide whether moving forward is allowed.
 */
using System;
using MitaLix.Common.Client.Blazor.Components.Wizard.Entity;
using Microsoft.AspNetCore.Components;

namespace MitaLix.Common.Client.Blazor.Components.Wizard
{
    /// <summary>
    /// The page within the wizard framework.
    /// </summary>
    public class CmpWizardPage : ComponentBase
    {
        [CascadingParameter] private CmpWizard Parent { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public string Title { get; set; }
        /// <summary>
        /// Overwritten during initialization by the number the parent assigns, so a value passed in
        /// here does not persist.
        /// </summary>
        [Parameter] public int PageNumber { get; set; }
        [Parameter] public Action<WizardPageForwardCompletionCheckArgs> OnCheckPageIsComplete { get; set; }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "style", "display: " + GetDisplayClass());

            __builder.AddMarkupContent(2, "\r\n    ");
            __builder.AddContent(3, ChildContent);
            __builder.AddMarkupContent(4, "\r\n");

            __builder.CloseElement();
        }
        private string GetDisplayClass()
        {
            return Parent.ActivePage == this ? "normal" : "none";
        }
        protected override void OnInitialized()
        {
            // Without a cascading CmpWizard there is nothing to register with and no ActivePage to
            // read, so initialization fails early.
            if (Parent == null) throw new ArgumentNullException(nameof(Parent), "CtrlWizardPage must exist within a TabControl");
            PageNumber = Parent.AddPage(this);

            base.OnInitialized();
        }
        /// <summary>
        /// Asks the OnCheckPageIsComplete handler whether the wizard may advance. The answer starts
        /// as false, so a handler that sets nothing, or no handler, blocks moving forward.
        /// </summary>
        public bool CheckIfPageIsComplete()
        {
            var args = new WizardPageForwardCompletionCheckArgs { Page = this };
            OnCheckPageIsComplete?.Invoke(args);
            System.Console.WriteLine($"CheckIfPageIsComplete:PageNumber={PageNumber}:isallowed={args.IsAllowedToMoveForward}");
            return args.IsAllowedToMoveForward;

        }
    }
}
