/*
 * Single-line text input control. Each user edit stores the text, re-validates with UI update,
 * raises OnValueChanged with the control Id, then evaluates conditional display rules against the
 * new value. It renders a form-group with a label, an input capped by MaxWidth, an
 * invalid-feedback block when validation is enabled, and help text when present. Values pushed in
 * through ControlValue bypass all of these steps.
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

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.TextBox
{
    public class CmpTextBox : CmpCustomDataHoldingBase, ICustomControl, ICustomControlDataHolding
    {
        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        private string __stringValue;       
        
        private string _stringValue
        {
            get
            {
                return __stringValue;
            }
            set
            {
                // The field is set first because ValidateControl and the conditional-display
                // getter both read the new text.
                __stringValue = value;

                ValidateControl(true);
                OnValueChanged.InvokeAsync(this.Id);

                // The lambda defers reading the value until the base class has confirmed a rule
                // exists.
                this.CheckForConditionalDisplayRules(() => this.ControlValue);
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
                return SerializeValue(__stringValue);
            }
            set
            {
                // Parent-supplied values skip validation, OnValueChanged and conditional display,
                // unlike user edits.
                __stringValue = DeserializeValue(value);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group");
            builder.AddAttribute(2, "style", "display: " + (IsHidden ? "none" : "normal"));

            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "for", Id);
            builder.AddContent(5, Caption);
            builder.AddContent(6, ":");
            builder.CloseElement();

            builder.OpenElement(7, "input");
            builder.AddAttribute(8, "type", "text");
            // Produces "max-width: 300px" for a 300-pixel model, or "max-width: none" when no
            // width is set.
            builder.AddAttribute(9, "style", "max-width: " + MaxWidth);
            builder.AddAttribute(10, "class", "cc form-control " + _validationClass);
            builder.AddAttribute(11, "id", Id);
            // Points at the help block's id only when that block is rendered below: Id "email"
            // gives "email_help", no help text gives an empty value.
            builder.AddAttribute(12, "aria-describedby", string.IsNullOrWhiteSpace(HelpText) ? "" : Id + "_help");
            builder.AddAttribute(13, "placeholder", "");
            builder.AddAttribute(14, "value", BindConverter.FormatValue(_stringValue));
            // The binder assigns through _stringValue, so every change event triggers validation,
            // notification and conditional display.
            builder.AddAttribute(15, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _stringValue = value, _stringValue));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // Holds the first validation message; it is emitted only when the adapter reports
            // validation enabled.
            if (ControlInfo != null && CustomControlParameterAdapter.GetIsValidationEnabled(ControlInfo))
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "role", "alert");
                builder.AddAttribute(18, "class", "invalid-feedback");
                builder.AddContent(19, _invalidMessage);
                builder.CloseElement();
            }

            // Whitespace-only help text renders nothing, matching the empty aria-describedby
            // above.
            if (!string.IsNullOrWhiteSpace(HelpText))
            {
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "id", Id + "_help");
                builder.AddAttribute(22, "class", "text-muted");
                builder.OpenElement(23, "small");
                builder.AddContent(24, HelpText);
                builder.CloseElement();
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

        public IList<CustomValidationErrorModel> ValidateControl(bool updateUi)
        {
            return ValidateControl(updateUi, (validateRule) =>
            {
                // Required passes only with a non-space character; any other rule kind passes.
                if (validateRule.IsRequired)
                {
                    return !string.IsNullOrWhiteSpace(_stringValue);
                }

                return true;
            });
        }

        public bool HasChanged
        {
            // With no InitialValue the baseline is null, so any stored text, even "", reads as
            // changed.
            get => DeserializeValue(this.InitialValue?.Value) != __stringValue;
        }
    }
}
