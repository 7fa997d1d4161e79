/*
 * Event data holding a list of CtrlWithValueModel entries, the control-value pairing also used for
 * initial values.
 */
using System;
using System.Collections.Generic;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities
{
    public class FormSubmittedEventArgs : EventArgs
    {
        public IList<CtrlWithValueModel> ControlsWithValues { get; set; }
    }
}
