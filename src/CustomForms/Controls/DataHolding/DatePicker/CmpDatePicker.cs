/*
 * Renders a date input inside a form group and keeps its value as a nullable DateTime, which the
 * form reads and writes as the text ControlValue in yyyy-MM-dd invariant form. A user edit goes
 * through the onchange binder into the _dateValue setter. That setter stores the date, validates
 * with a UI update, raises OnValueChanged with the control's Id and re-checks the conditional
 * display rules. Setting ControlValue as a parameter writes the backing field directly and skips
 * those steps. Validation only enforces the required rule, and HasChanged compares the current
 * date with the parsed initial value.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;

// ReSharper disable once CheckNamespace
namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.DatePicker
{
    public class CmpDatePicker : CmpCustomDataHoldingBase, ICustomControl, ICustomControlDataHolding
    {
        #region UI RENDER ...............
        /// <summary>
        /// Sequence numbers are tied to source positions so Blazor's diffing can match elements
        /// across renders, which means they must stay fixed. A hidden control stays in the tree and
        /// is only styled with display none.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "form-group");
            __builder.AddAttribute(2, "style", "display: " + (IsHidden ? "none" : "normal"));
            __builder.AddMarkupContent(3, "\r\n    ");
            __builder.OpenElement(4, "label");
            __builder.AddContent(5, Caption);
            __builder.CloseElement();
            __builder.AddMarkupContent(6, "\r\n    ");
            __builder.OpenElement(7, "input");
            __builder.AddAttribute(8, "type", "date");
            __builder.AddAttribute(9, "Id", Id);
            __builder.AddAttribute(10, "style", "max-width:" + MaxWidth);
            __builder.AddAttribute(11, "min", "1000-01-01");
            __builder.AddAttribute(12, "max", "3000-12-31");
            __builder.AddAttribute(13, "class", "form-control");
            // The value is written in the four-digit-year, two-digit-month, two-digit-day
            // invariant format that a browser date input expects, so the same text can be parsed
            // back on change.
            __builder.AddAttribute(14, "value", BindConverter.FormatValue(_dateValue, "yyyy-MM-dd", CultureInfo.InvariantCulture));
            // The binder parses the posted text into DateTime? and assigns it through the
            // _dateValue setter, so each edit triggers validation, notification and the
            // display-rule check; a cleared input yields null.
            __builder.AddAttribute(15, "onchange", EventCallback.Factory.CreateBinder(this, __value => _dateValue = __value, _dateValue, "yyyy-MM-dd", CultureInfo.InvariantCulture));
            // Tells the renderer that the onchange handler updates the value attribute, so the
            // rendered value stays in step with what the browser changed.
            __builder.SetUpdatesAttributeName("value");
            __builder.CloseElement();
            __builder.AddMarkupContent(16, "\r\n");
            __builder.CloseElement();
        }
        #endregion

        /// <summary>
        /// Store first: validation and the display rules read the new value through __dateValue and
        /// ControlValue, so they must run after the assignment.
        /// </summary>
        private DateTime? _dateValue
        {
            get => __dateValue;
            set
            {
                __dateValue = value;
                ValidateControl(true);
                // The returned task is not awaited, so the setter goes on to the display rules
                // without waiting for listeners.
                OnValueChanged.InvokeAsync(Id);
                CheckForConditionalDisplayRules(() => ControlValue);
            }
        }
        private DateTime? __dateValue;

        #region Holder property implementation ...............
        /// <summary>
        /// Assigning this bypasses the _dateValue setter, so parameter updates set the date without
        /// validating or notifying; reading it with no date gives an empty string.
        /// </summary>
        [Parameter]
        public string ControlValue { get => SerializeValue(__dateValue); set => __dateValue = DeserializeValue(value); }

        private DateTime? DeserializeValue(string ser)
        {
            // Unparsable or blank text becomes null rather than throwing; parsing uses the invariant
            // culture, as SerializeValue writes.
            return string.IsNullOrWhiteSpace(ser) || !DateTime.TryParse(ser, CultureInfo.InvariantCulture, DateTimeStyles.None, out var val) ? (DateTime?) null : val;
        }

        /// <summary>
        /// Null becomes an empty string, which DeserializeValue maps back to null; any time of day
        /// is dropped by the format.
        /// </summary>
        private string SerializeValue(DateTime? val)
        {
            return val.HasValue ? val.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "";
        }
        #endregion

        #region Validation Logic ...............................
        /// <summary>
        /// Passes the base validation a predicate per rule; only a required rule can fail here, and
        /// it fails when no date is set.
        /// </summary>
        public IList<CustomValidationErrorModel> ValidateControl(bool updateUi)
        {
            return ValidateControl(updateUi, validateRule =>
            {
                if (validateRule.IsRequired)
                {
                    return _dateValue != null;
                }

                return true;
            });
        }
        #endregion
        #region ICustomControlDataHolding Members ...............
        public bool HasChanged
        {
            get
            {
                var initialValue = DeserializeValue(InitialValue?.Value);
                var currentValue = __dateValue;
                // True when exactly one side has a date, or when both have dates that differ; two
                // nulls count as unchanged.
                return (initialValue.HasValue != currentValue.HasValue) ? true : (initialValue.HasValue ? initialValue.GetValueOrDefault() != currentValue.GetValueOrDefault() : false);
            }
        }
        #endregion
    }
}
