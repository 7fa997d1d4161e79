namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities
{
    /// <summary>
    /// Marks the custom controls that only arrange other controls.
    /// </summary>
    public interface ICustomControlLayout
    {
    }
}
