using System.Collections.Generic;

namespace MitaLix.Common.Client.Blazor.Entity.CustomForms
{
    /// <summary>
    /// Which controls a data-holding control shows or hides through its value.
    /// </summary>
    public class CustomConditionalDisplayRuleModel
    {
        public IList<CustomConditionalDisplayTargetModel> Targets { get; set; }
    }

    /// <summary>
    /// One shown or hidden control: the first rule whose Value matches decides, else
    /// DefaultIsVisible.
    /// </summary>
    public class CustomConditionalDisplayTargetModel
    {
        public string ControlId { get; set; }
        public IList<CustomConditionalDisplayTargetRuleModel> Rules { get; set; }
        public bool DefaultIsVisible { get; set; }
    }

    public class CustomConditionalDisplayTargetRuleModel
    {
        public string Value { get; set; }
        public bool IsVisible { get; set; }
    }
}
