/*
 * Lets a page-completion handler allow advancing; the default is not allowed.
 */
namespace MitaLix.Common.Client.Blazor.Components.Wizard.Entity
{
    public class WizardPageForwardCompletionCheckArgs
    {
        public CmpWizardPage Page { get; set; }
        public bool IsAllowedToMoveForward { get; set; } = false;
    }
}
