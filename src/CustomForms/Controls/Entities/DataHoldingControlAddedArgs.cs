/*
 * Event data holding one custom control reference.
 */
using System;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities
{
    public class DataHoldingControlAddedArgs : EventArgs
    {
        public ICustomControl Control { get; set; }
    }
}
