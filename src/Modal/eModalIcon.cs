/*
 * Lists the icons a modal can show, each tagged with a ModalIcon attribute giving its CSS class
 * string; Unknown and None carry no class.
 */
namespace MitaLix.Common.Client.Blazor.Components.Modal
{
    public enum eModalIcon
    {
        [ModalIcon]
        Unknown,
        [ModalIcon]
        None,
        [ModalIcon("far fa-info-circle")]
        Info,
        [ModalIcon("fal fa-question-circle")]
        Question,
        [ModalIcon("far fa-exclamation-triangle")]
        Warning,
        [ModalIcon("far fa-times-circle")]
        Error,
        [ModalIcon("fas fa-sign-out-alt")]
        Logout,
    }
}
