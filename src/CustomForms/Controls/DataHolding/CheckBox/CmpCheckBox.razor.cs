/*
 * Renders a checkbox with its label, an optional text box beside it, a validation message and help
 * text, and keeps the checked state as a bool that it exposes as the string "True" or "False". The
 * parent writes through the ControlValue parameter, which only sets the backing field. User clicks
 * go through the _boolValue setter, which also validates, raises OnValueChanged and re-checks
 * conditional display rules. OnInitialized builds the text box fragment only when the first entry
 * of Controls is a text box model. That fragment renders a CmpTextBox through
 * CustomControlRenderHelper and records the created component in Children.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Helpers;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Adapters;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Controls;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Enums;
using Microsoft.JSInterop;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.CheckBox
{
    public class CmpCheckBox : CmpCustomDataHoldingBase, ICustomControl, ICustomControlDataHolding
    {
        /// <summary>
        /// Stays null unless OnInitialized finds a text box model; a null fragment passed to
        /// AddContent adds nothing, so the span below is then empty.
        /// </summary>
        private RenderFragment _fragmentTextBox;

        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        /// <summary>
        /// Raw checked state. Writing it directly, as the ControlValue setter does, skips the
        /// validation and notifications that the _boolValue setter runs.
        /// </summary>
        private bool __boolValue;

        #region RenderTree
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "form-group form-check");
            // IsHidden hides the whole group with an inline style, while the markup stays in the
            // render tree.
            __builder.AddAttribute(2, "style", "display: " + (IsHidden ? "none" : "normal"));
            __builder.AddMarkupContent(3, "\r\n    ");
            __builder.OpenElement(4, "input");
            __builder.AddAttribute(5, "type", "checkbox");
            __builder.AddAttribute(6, "class", "cc form-check-input " + (_validationClass ?? ""));
            __builder.AddAttribute(7, "id", Id);
            // Points to the help div rendered further down with id Id + "_help"; that div exists
            // only when HelpText is not blank, so the attribute is empty otherwise.
            __builder.AddAttribute(8, "aria-describedby", string.IsNullOrWhiteSpace(HelpText) ? "" : Id + "_help");
            __builder.AddAttribute(9, "checked", Microsoft.AspNetCore.Components.BindConverter.FormatValue(_boolValue));
            // Two-way binding: the binder turns the change event into a bool and assigns it to
            // _boolValue, which runs that setter's side effects. SetUpdatesAttributeName tells the
            // renderer this event updates "checked".
            __builder.AddAttribute(10, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => _boolValue = __value, _boolValue));
            __builder.SetUpdatesAttributeName("checked");
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\r\n\r\n    ");
            __builder.OpenElement(12, "label");
            __builder.AddAttribute(13, "class", "form-check-label");
            __builder.AddAttribute(14, "for", Id);
            __builder.AddContent(15, Caption ?? "");
            __builder.CloseElement();
            __builder.AddMarkupContent(16, "\r\n\r\n    ");
            __builder.OpenElement(17, "span");
            // The span is always emitted, but it is only visible when HasTextBox is true.
            __builder.AddAttribute(18, "style", "margin-left: 15px; display: " + (HasTextBox ? "normal" : "none"));
            __builder.AddMarkupContent(19, "\r\n        ");
            __builder.AddContent(20, _fragmentTextBox);
            __builder.AddMarkupContent(21, "\r\n    ");
            __builder.CloseElement();
            __builder.AddMarkupContent(22, "\r\n\r\n");
            // The feedback div exists only when ControlInfo is set and its parameters enable
            // validation.
            if (ControlInfo != null && CustomControlParameterAdapter.GetIsValidationEnabled(ControlInfo))
            {
                __builder.AddContent(23, "        ");
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "role", "alert");
                __builder.AddAttribute(26, "class", "invalid-feedback");
                __builder.AddContent(27, _invalidMessage);
                __builder.CloseElement();
                __builder.AddMarkupContent(28, "\r\n");
            }
            __builder.AddMarkupContent(29, "\r\n");
            if (!string.IsNullOrWhiteSpace(HelpText))
            {
                __builder.AddContent(30, "        ");
                __builder.OpenElement(31, "div");
                __builder.AddAttribute(32, "id", Id + "_help");
                __builder.AddAttribute(33, "class", "text-muted");
                __builder.OpenElement(34, "small");
                __builder.AddContent(35, HelpText);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(36, "\r\n");
            }
            __builder.CloseElement();
        }
        #endregion
        #region Accessors
        [Parameter]
        public string ControlValue
        {
            // bool.ToString yields "True" or "False".
            get { return SerializeValue(__boolValue); }
            // Anything that does not parse as true becomes false. For example, "true" and "TRUE"
            // give true, while null, "", "yes" and "1" give false.
            set { __boolValue = DeserializeValue(value); }
        }

        /// <summary>
        /// Only the first entry of Controls is considered; any later entries are ignored here.
        /// </summary>
        private bool HasTextBox => Controls != null && Controls.Count > 0 && Controls[0] is CustomControlTextBoxModel;

        private string TextBoxCaption => (HasTextBox ? (Controls[0] as CustomControlTextBoxModel)?.Caption : null) ?? "";

        /// <summary>
        /// Without an attached text box this falls back to "text" plus the checkbox Id, e.g. Id
        /// "chk1" gives "textchk1".
        /// </summary>
        private string TextBoxId => HasTextBox ? ((Controls[0] as CustomControlTextBoxModel)?.Id ?? "") : "text" + Id;

        /// <summary>
        /// The value is stored first so that validation and the ControlValue lambda read the new
        /// state. The steps then run in order: validate with UI update, notify the parent with this
        /// Id, and apply conditional display rules.
        /// </summary>
        private bool _boolValue
        {
            get
            {
                return __boolValue;
            }
            set
            {
                __boolValue = value;
                ValidateControl(true);
                OnValueChanged.InvokeAsync(Id);
                CheckForConditionalDisplayRules(() => ControlValue);
            }
        }
        #endregion Accessors
        #region Private functions
        
        private bool DeserializeValue(string ser)
        {
            // The IsNullOrWhiteSpace check avoids parsing blank input. TryParse failing and a
            // parsed false both return false.
            return !string.IsNullOrWhiteSpace(ser) && bool.TryParse(ser, out var __val) && __val;
        }

        private string SerializeValue(bool val)
        {
            return val.ToString();
        }
        #endregion Private functions
        #region Public

        public IList<CustomValidationErrorModel> ValidateControl(bool updateUi)
        {
            // A required rule passes only when the box is checked; a rule that is not required
            // always passes.
            return ValidateControl(updateUi, validateRule => validateRule.IsRequired ? _boolValue : true);
        }

        /// <summary>
        /// A null InitialValue or Value deserializes to false. A checkbox that starts with no
        /// initial value therefore counts as changed only once it is checked.
        /// </summary>
        public bool HasChanged => !(DeserializeValue(InitialValue?.Value) == __boolValue);

        #endregion Public
        #region Lifecycle methods
        protected override void OnInitialized()
        {
            if (Controls != null && Controls.Count > 0)
                if (Controls[0] is CustomControlTextBoxModel textBox)
                {
                    // Created on demand so that the callback inside the fragment has a list to add
                    // the rendered text box component to.
                    if (Children == null) Children = new List<ComponentBase>();

                    // The lambda runs at render time, not here, so Values, IsReRender and Children
                    // are read when the fragment is rendered.
                    _fragmentTextBox = (RenderTreeBuilder builder) =>
                    {
                        builder.OpenComponent(1, typeof(MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.TextBox.CmpTextBox));
                        CustomControlRenderHelper.RenderCustomControl(builder, textBox, Values, IsReRender);
                        // The text box's saved value is the entry in Values with the same Id. It
                        // is null if Values is null or nothing matches.
                        var textBoxValue = Values?.FirstOrDefault(g => g.Id == textBox.Id);
                        CustomControlRenderHelper.RenderCustomControlDataHolding(this, builder, textBox, textBoxValue, __value => Children.Add((ComponentBase)__value), OnConditionalDisplayHandleRequest, OnValueChanged, IsReRender);
                        builder.CloseComponent();
                    };
                }
        }
        #endregion Lifecycle methods
    }
}
