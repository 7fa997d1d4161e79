using System.Collections.Generic;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities
{
    /// <summary>
    /// The purpose of this interface is to keep a uniform behaviors of adding these controls to the forms,
    /// so must be implemented by those custom controls that are just for data holding, so they participate
    /// in the form.
    /// </summary>
    public interface ICustomControlDataHolding
    {
        /// <summary>
        /// Gets the control id.
        /// Used to validate duplicated controls on the same form...
        /// and for trackingRenderFragments at the time of invoking BuildRenderTree.
        /// </summary>
        string Id { get;}
        /// <summary>
        /// gets or sets the value for the control as string,
        /// if the value is an object,
        /// the component must provide the serialization/deserialization of the object.
        /// </summary>
        string ControlValue { get; set; }

        /// <summary>
        /// Runs the control's validation rules and returns the errors found; when updateUi is true
        /// the control also shows the result.
        /// </summary>
        IList<CustomValidationErrorModel> ValidateControl(bool updateUi);
        /// <summary>
        /// Determines if the current displayed value is different to the initial one.
        /// The initial one is: InitialValue.
        /// The current one is: ControlValue
        /// </summary>
        bool HasChanged { get; }

    }
}
