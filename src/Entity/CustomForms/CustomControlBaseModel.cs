using System.Collections.Generic;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Enums;

namespace MitaLix.Common.Client.Blazor.Entity.CustomForms
{
    /// <summary>
    /// Describes one control of a custom form; Children holds the controls placed inside it.
    /// </summary>
    public class CustomControlBaseModel
    {
        public string Caption { get; set; }
        public int? MaxWidth { get; set; }
        public eLengthUnitTypeModel MaxWidthType { get; set; }
        public IList<CustomControlBaseModel> Children { get; set; }
    }

    /// <summary>
    /// A control that holds a value under its Id.
    /// </summary>
    public class CustomControlDataHoldingModel : CustomControlBaseModel
    {
        public string Id { get; set; }
        public bool IsHidden { get; set; }
        public string HelpText { get; set; }
        public IList<CustomControlValidationModel> Validations { get; set; }
        public CustomConditionalDisplayRuleModel ConditionalDisplayRule { get; set; }
    }

    /// <summary>
    /// A control that only arranges other controls.
    /// </summary>
    public class CustomControlLayoutModel : CustomControlBaseModel
    {
    }
}
