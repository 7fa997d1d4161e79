/*
 * Carries whether the user answered yes in a confirmation modal.
 */
namespace MitaLix.Common.Client.Blazor.Components.Modal
{
    public class ModalAreYouSureResult : IModalReturnResult
    {
        public bool IsYes { get; set; }
    }
}
