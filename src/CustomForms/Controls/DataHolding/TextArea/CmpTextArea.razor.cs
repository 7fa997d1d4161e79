/*
 * Multi-line text control, rendered by hand as a label, a textarea and an optional
 * invalid-feedback block. User edits go through the _stringValue setter, which stores the text and
 * raises OnValueChanged. Values set by the parent through ControlValue skip that notification.
 * Validation only checks the required rule, and runs when a caller invokes ValidateControl, not on
 * each edit.
 */
using System.Collections.Generic;
using System.Linq;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Adapters;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Controls;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.TextArea
{
    public class CmpTextArea : CmpCustomDataHoldingBase, ICustomControl, ICustomControlDataHolding
    {
        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        /// <summary>
        /// Raw storage; writing it directly, as ControlValue and HasChanged do, raises no change
        /// notification.
        /// </summary>
        private string __stringValue;       
        private string _stringValue
        {
            get
            {
                return __stringValue;
            }
            set
            {
                __stringValue = value;

                // Only the control's Id is sent; a listener reads the new text back through
                // ControlValue.
                OnValueChanged.InvokeAsync(this.Id);
            }
        }

        // IMPORTANT!
        // This is to MAP control value to JSON and back
        // If the control value has a non-serializable type (e.g. anonymous delegate) we could map it to string
        // and Deserialize from string to value.
        [Parameter]
        public string ControlValue
        {
            get 
            {
                // SerializeValue and DeserializeValue return their input, so ControlValue is the
                // stored text itself.
                return SerializeValue(__stringValue);
            }
            set
            {
                // Writes the backing field, so a value pushed in by the parent does not raise
                // OnValueChanged.
                __stringValue = DeserializeValue(value);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Hiding only sets display to none; the element stays in the tree and keeps its text.
            builder.AddAttribute(1, "style", "display: " + (IsHidden ? "none" : "normal"));

            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "for", Id);
            builder.AddContent(4, Caption);
            builder.AddContent(5, ":");
            builder.CloseElement();

            builder.OpenElement(6, "textarea");
            builder.AddAttribute(7, "class", "cc form-control " + _validationClass);
            builder.AddAttribute(8, "id", Id);
            // Two-way binding: the value comes from _stringValue, onchange assigns through the
            // setter, and SetUpdatesAttributeName marks "value" as updated by that event.
            builder.AddAttribute(9, "value", BindConverter.FormatValue(_stringValue));
            builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _stringValue = value, _stringValue));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // The feedback block is emitted only when the adapter reports validation enabled for
            // this model.
            if (ControlInfo != null && CustomControlParameterAdapter.GetIsValidationEnabled(ControlInfo))
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "invalid-feedback");
                builder.AddContent(13, _invalidMessage);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private string DeserializeValue(string ser)
        {
            return ser;
        }

        private string SerializeValue(string ser)
        {
            return ser;
        }

        /// <summary>
        /// A required rule passes only on text with a non-space character, so "   " fails; other
        /// rules always pass here.
        /// </summary>
        public IList<CustomValidationErrorModel> ValidateControl(bool updateUi)
        {
            return ValidateControl(updateUi, (validateRule) =>
            {
                if (validateRule.IsRequired)
                {
                    return !string.IsNullOrWhiteSpace(_stringValue);
                }

                return true;
            });
        }

        public bool HasChanged
        {
            // Compares the initial value with the current text; with no InitialValue the baseline
            // is null, so even an empty string "" counts as changed.
            get => DeserializeValue(this.InitialValue?.Value) != __stringValue;
        }
    }
}
