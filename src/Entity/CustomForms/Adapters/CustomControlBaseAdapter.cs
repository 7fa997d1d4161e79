using System.Collections.Generic;

namespace MitaLix.Common.Client.Blazor.Entity.CustomForms.Adapters
{
    public static class CustomControlBaseAdapter
    {
        public static string GetCaption(this CustomControlBaseModel control) => control.Caption;

        /// <summary>
        /// Null for a layout control, which holds no value.
        /// </summary>
        public static string GetId(this CustomControlBaseModel control) => (control as CustomControlDataHoldingModel)?.Id;

        public static string GetHelpText(this CustomControlBaseModel control) => (control as CustomControlDataHoldingModel)?.HelpText;

        public static IList<CustomControlValidationModel> GetValidations(this CustomControlBaseModel control) => (control as CustomControlDataHoldingModel)?.Validations;

        /// <summary>
        /// Depth-first search through Children for the data-holding control with the id; null when
        /// none has it.
        /// </summary>
        public static CustomControlDataHoldingModel FindControlDataHolding(IList<CustomControlBaseModel> controls, string id)
        {
            if (controls == null) return null;

            foreach (var control in controls)
            {
                if (control is CustomControlDataHoldingModel dataHolding && dataHolding.Id == id)
                    return dataHolding;

                var found = FindControlDataHolding(control?.Children, id);
                if (found != null) return found;
            }
            return null;
        }
    }
}
