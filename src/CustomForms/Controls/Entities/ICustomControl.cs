using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Controls;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities
{
    /// <summary>
    /// The purpose of this interface is to keep a uniform behaviors of adding these controls to the forms,
    /// so must be implemented by those custom controls render elements (ex, inputs, labels, dropdowns, etc),
    /// so they can participate on the Form.
    /// </summary>
    public interface ICustomControl
    {
        /// <summary>
        /// Model describing this control; components check it for null before reading options from
        /// it.
        /// </summary>
        CustomControlBaseModel ControlInfo { get; set; }

        bool IsHidden { get; set; }

        /// <summary>
        /// Asks the component to render again after outside state has changed.
        /// </summary>
        Task RefreshComponentAsync();
        /// <summary>
        /// Determines if the main internal RenderFragments for the Controls were build already,
        /// or if that needs to happen yet. This is a low-level property used only on a few cases,
        /// (mainly for the infrastructure), and not meant to be used on the client.
        /// </summary>
        bool IsReRender { get; set; }
        /// <summary>
        /// This is a low-level property that allows us to check for component rendering on certain forms.
        /// Must implement it and set it anytime a child component is created.
        /// </summary>
        public IList<ComponentBase> Children { get; set; }
    }
}
