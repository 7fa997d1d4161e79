/*
 * Reads validation settings and collects control ids from a tree of custom control models,
 * building on the GetId and GetValidations extensions.
 */
using System.Collections.Generic;

namespace MitaLix.Common.Client.Blazor.Entity.CustomForms.Adapters
{
    public static class CustomControlParameterAdapter
    {
        /// <summary>
        /// A null Validations list gives null &gt; 0, which is false, so layout controls and
        /// controls without validations read as not enabled.
        /// </summary>
        public static bool GetIsValidationEnabled(CustomControlBaseModel control) => control.GetValidations()?.Count > 0;

        public static string GetValidationErrorMessage(CustomValidationErrorModel error) => error?.DefaultMessage;

        /// <summary>
        /// Ids of the controls and all their descendants.
        /// </summary>
        public static IList<string> GetChildIds(IList<CustomControlBaseModel> controls)
        {
            var ids = new List<string>();
            AddIds(controls, ids);
            return ids;
        }

        private static void AddIds(IList<CustomControlBaseModel> controls, IList<string> ids)
        {
            if (controls == null) return;

            foreach (var control in controls)
            {
                // Layout controls give a null id and are skipped, but their Children are still
                // walked.
                var id = control.GetId();
                if (id != null) ids.Add(id);
                AddIds(control.Children, ids);
            }
        }
    }
}
