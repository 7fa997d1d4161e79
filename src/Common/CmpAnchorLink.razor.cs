/*
 * Renders an anchor element that passes every unmatched attribute through and, when its href is an
 * in-page fragment, takes over the click to scroll there through JavaScript. OnParametersSet reads
 * the href on each parameter change and derives two things from it: the target id and a flag that
 * stops browser navigation. BuildRenderTree attaches that flag to the click event. The click
 * handler first runs the caller's OnClickCallback and then asks anchorLink.scrollIntoView to
 * scroll to the id.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Web;

namespace MitaLix.Common.Client.Blazor.Components.Common
{
    public class CmpAnchorLink : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "a");
            __builder.AddMultipleAttributes(1, Attributes);
            __builder.AddAttribute(2, "class", Class);
            __builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AnchorOnClickAsync));
            // Only fragment links stop the browser's default action, so ordinary hrefs still
            // navigate as usual.
            __builder.AddEventPreventDefaultAttribute(4, "onclick", preventDefault);
            __builder.AddContent(5, ChildContent);
            __builder.CloseElement();
        }

        [Parameter]
        public string Class { get; set; }
        
		/// <summary>
		/// Stays null unless href begins with "#"; set again each time the parameters change.
		/// </summary>
		private string targetId = null;
        private bool preventDefault = false;

		public CmpAnchorLink()
        {
            Attributes = new Dictionary<string, object>();
        }

        [Parameter(CaptureUnmatchedValues = true)]
        public IDictionary<string, object> Attributes { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Inject]
        protected IJSRuntime JsInterop { get; set; }

        [Parameter]
        public EventCallback<MouseEventArgs> OnClickCallback { get; set; }

        protected override void OnParametersSet()
        {
            string href = null;
            targetId = null;
            preventDefault = false;
            if (Attributes.ContainsKey("href"))
            {
                // string.Format turns an attribute value of any type into text, so a non-string
                // href can still be tested for a leading "#".
                href = string.Format("{0}", Attributes["href"]);
                if (href.StartsWith("#"))
                {
                    // For href "#intro" the target id becomes "intro".
                    targetId = href.Substring(1);
                    preventDefault = true;
                }
            }

            base.OnParametersSet();
        }

        private async Task AnchorOnClickAsync()
        {
            // A bare "#" gives an empty id, so the click runs neither the callback nor the scroll,
            // yet navigation is still prevented.
            if (!string.IsNullOrEmpty(targetId))
            {
                await OnClickCallback.InvokeAsync(new MouseEventArgs());

                await JsInterop.InvokeVoidAsync("anchorLink.scrollIntoView", targetId);
                System.Console.WriteLine($"Scroll::{targetId}");
            }
        }
    }
}
