namespace MitaLix.Common.Client.Blazor.Entity.CustomForms
{
    public class CustomControlValidationModel
    {
        public bool IsRequired { get; set; }
    }

    /// <summary>
    /// One failed validation rule and the message shown for it.
    /// </summary>
    public class CustomValidationErrorModel
    {
        public CustomControlValidationModel ValidationInfo { get; set; }
        public string DefaultMessage { get; set; }
    }
}
