namespace MitaLix.Common.Client.Blazor.Components.Modal
{
    /// <summary>
    /// Marks what a dialog shown through ModalHelper.ShowModal closes with.
    /// </summary>
    public interface IModalReturnResult
    {
    }
}
