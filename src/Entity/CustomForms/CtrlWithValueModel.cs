namespace MitaLix.Common.Client.Blazor.Entity.CustomForms
{
    /// <summary>
    /// A control's value in its stored string form.
    /// </summary>
    public class CtrlWithValueModel
    {
        public CtrlWithValueModel(string id, string value)
        {
            Id = id;
            Value = value;
        }

        public string Id { get; set; }
        public string Value { get; set; }
    }
}
