/*
 * Extension helpers that open Blazored modals and hand back a typed result. ShowAreYouSure and
 * ShowConfirm build a string parameter set for the ModalAreYouSure component and send it through
 * ShowModal. ShowModal copies the parameters into ModalParameters, maps ModalHelperOptions onto
 * ModalOptions, shows the component and awaits its result. ShowError opens a ModalInfo with the
 * error icon and returns without waiting for it to close.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Blazored.Modal;
using Blazored.Modal.Services;
using System.Collections.Generic;

namespace MitaLix.Common.Client.Blazor.Components.Modal
{
    public static class ModalHelper
    {

        public static async Task<ModalAreYouSureResult> ShowAreYouSure(this IModalService modal, string title, string message)
        {
            // Uses fixed Yes and No captions and the question icon.
            return await ShowConfirm(modal, title, message, "Yes", "No", eModalIcon.Question);
        }
        public static async Task<ModalAreYouSureResult> ShowConfirm(this IModalService modal, string title, string message, string yesButtonTitle, string noButtonTitle, eModalIcon icon = eModalIcon.Question)
        {
            // Keys must match the component's parameter names. The icon is passed as the name of
            // its enum member, and this confirmation hides both the header and the close button.
            return await ShowModal<ModalAreYouSure, ModalAreYouSureResult>(modal, title, new Dictionary<string, string>() {
                { "Message", message },
                { "YesButtonTitle", yesButtonTitle },
                { "NoButtonTitle", noButtonTitle },
                { "IconStr", icon.ToString() }
            }, new ModalHelperOptions { HideCloseX = true, HideTitle = true });
        }

        public static async Task<R> ShowModal<T, R>(IModalService modal, string title, IDictionary<string, string> parameters, ModalHelperOptions modalOptions = null)
            where T : ComponentBase
            where R : class, IModalReturnResult
        {

            var modalParameters = new ModalParameters();
            if (parameters != null)
            {
                foreach (var kvp in parameters)
                    modalParameters.Add(kvp.Key, kvp.Value);
            }
            var options = new ModalOptions();
            // A null options object leaves both ModalOptions defaults in place.
            if (modalOptions?.HideCloseX ?? false) options.HideCloseButton = true;
            if (modalOptions?.HideTitle ?? false) options.HideHeader = true;
            var modalRef = modal.Show<T>(title, modalParameters, options);

            var response = (await modalRef.Result)?.Data;

            // Yields null when the modal returns no data or data of another type, so callers must
            // check for null.
            return response as R;
        }
        public static void ShowError(IModalService modal, string title, string errorMessage)
        {
            ModalParameters parameters = new ModalParameters();
            parameters.Add("Message", errorMessage);
            parameters.Add("IconStr", eModalIcon.Error.ToString());
            var options = new ModalOptions();
            modal.Show<ModalInfo>(title, parameters, options);
        }
    }
    public class ModalHelperOptions
    {
        public bool HideTitle { get; set; } = false;
        public bool HideCloseX { get; set; } = false;
    }
}
