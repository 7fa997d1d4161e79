/*
 * Keeps the message body of ModalInfo and replaces its single OK button with Yes and No buttons,
 * each closing the dialog with a ModalAreYouSureResult.
 */
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MitaLix.Common.Client.Blazor.Components.Modal
{
    /// <summary>
    /// Yes/No dialog; it closes with a ModalAreYouSureResult telling which button was chosen.
    /// </summary>
    public class ModalAreYouSure : ModalInfo
    {
        [Parameter]
        public string YesButtonTitle { get; set; }

        [Parameter]
        public string NoButtonTitle { get; set; }

        protected override void BuildButtons(RenderTreeBuilder builder)
        {
            // Both buttons close with Ok, so a caller learns the choice only from IsYes, not from
            // the result kind.
            BuildButton(builder, YesButtonTitle, "btn btn-primary", () => ModalInstance.CloseAsync(ModalResult.Ok(new ModalAreYouSureResult { IsYes = true })));
            BuildButton(builder, NoButtonTitle, "btn btn-secondary", () => ModalInstance.CloseAsync(ModalResult.Ok(new ModalAreYouSureResult { IsYes = false })));
        }
    }
}
