namespace MitaLix.Common.Client.Blazor.Components.Wizard.Entity
{
    /// <summary>
    /// The wizard step object - how we display the tabs.
    /// </summary>
    public class WizardStep
    {
        /// <summary>
        /// Text shown for this step's tab.
        /// </summary>
        public string Title { get; set; }
    }
}
