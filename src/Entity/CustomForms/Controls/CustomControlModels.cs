/*
 * Concrete control models: seven data-holding kinds, two of them with an item list for their
 * choices, and one layout panel.
 */
namespace MitaLix.Common.Client.Blazor.Entity.CustomForms.Controls
{
    public class CustomControlCheckBoxModel : CustomControlDataHoldingModel
    {
    }

    public class CustomControlDatePickerModel : CustomControlDataHoldingModel
    {
    }

    public class CustomControlDropListModel : CustomControlDataHoldingModel
    {
        public CustomItemListModel ItemList { get; set; }
        public bool ExcludeEmptyFirstItem { get; set; }
    }

    public class CustomControlFileChooserModel : CustomControlDataHoldingModel
    {
    }

    public class CustomControlRadioGroupModel : CustomControlDataHoldingModel
    {
        public CustomItemListModel ItemList { get; set; }
    }

    public class CustomControlTextAreaModel : CustomControlDataHoldingModel
    {
    }

    public class CustomControlTextBoxModel : CustomControlDataHoldingModel
    {
    }

    /// <summary>
    /// Being a layout model it has no Id, so id lookups such as FindControlDataHolding pass through
    /// it into its Children.
    /// </summary>
    public class CustomControlPanelModel : CustomControlLayoutModel
    {
        public bool HideBorder { get; set; }
        public string LineHeight { get; set; }
    }
}
