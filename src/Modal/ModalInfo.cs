/*
 * Dialog content for the modal host: a body with an optional icon and the message, then a footer
 * holding buttons. The open dialog arrives as a cascading BlazoredModalInstance, and each button
 * closes it with a result. Subclasses override BuildButtons to offer other buttons and reuse
 * BuildButton for their markup.
 */
using System;
using System.Threading.Tasks;
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace MitaLix.Common.Client.Blazor.Components.Modal
{
    /// <summary>
    /// Dialog showing a message with an icon; its OK button closes it.
    /// </summary>
    public class ModalInfo : ComponentBase
    {
        [CascadingParameter]
        protected BlazoredModalInstance ModalInstance { get; set; }

        [Parameter]
        public string Message { get; set; }

        /// <summary>
        /// The name of an eModalIcon member.
        /// </summary>
        [Parameter]
        public string IconStr { get; set; }

        /// <summary>
        /// A null IconStr or a name that does not parse gives null, and then no icon element is
        /// rendered; the property is evaluated anew on each read.
        /// </summary>
        private string IconCss => Enum.TryParse<eModalIcon>(IconStr, out var icon) ? ModalIconAttribute.GetCssClass(icon) : null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "modal-body");
            if (IconCss != null)
            {
                builder.OpenElement(2, "i");
                builder.AddAttribute(3, "class", IconCss);
                builder.CloseElement();
            }
            builder.OpenElement(4, "p");
            builder.AddContent(5, Message);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "modal-footer");
            BuildButtons(builder);
            builder.CloseElement();
        }

        /// <summary>
        /// The default button closes with Ok(null), so a caller gets no data back from this dialog.
        /// </summary>
        protected virtual void BuildButtons(RenderTreeBuilder builder)
        {
            BuildButton(builder, "OK", "btn btn-primary", () => ModalInstance.CloseAsync(ModalResult.Ok(null)));
        }

        /// <summary>
        /// Sequence numbers are fixed per call, as in a loop, so sibling buttons share them and are
        /// matched by position when the set of buttons changes.
        /// </summary>
        protected void BuildButton(RenderTreeBuilder builder, string title, string cssClass, Func<Task> onClick)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", cssClass);
            // Using this as the receiver re-renders the dialog once the click handler's task
            // finishes.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddContent(4, title);
            builder.CloseElement();
        }
    }
}
