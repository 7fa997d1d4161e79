using System;
using Microsoft.AspNetCore.Components;

namespace Common.Client.Blazor.Components.TabControl
{
    public class CmpTabPage : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Only the active page renders its content, so switching tabs swaps which child is
            // shown.
            if (Parent.ActivePage == this)
            {
                __builder.AddContent(0, ChildContent);
            }
        }

        [Parameter]
        public string Text { get; set; }

        [CascadingParameter]
        CmpTabControl Parent { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        protected override void OnInitialized()
        {
            if (Parent == null)
                // This is important because we need to have same interface
                // as a html tabcontrol where the tabpages must be declared
                // inside a tabcontrol
                throw new ArgumentNullException("Parent", "TabPage must exist within a TabControl");

            // Registering with the parent on init makes each declared page known to the tab
            // control in declaration order.
            Parent.AddPage(this);

            base.OnInitialized();
        }
    }
}
