/*
 * Renders a fieldset of radio buttons from the radio-group model's item list, using Id as the
 * shared group name, and can host a nested text box built from the first entry of Controls.
 * Clicking a button sets _selectedId to that item's id. The setter then validates, raises
 * OnValueChanged with Id and re-checks the conditional display rules. OnInitialized prepares the
 * text box fragment, which renders a CmpTextBox through the render helpers and registers it in
 * Children through AddChild. ValidateControl returns null, and HasChanged compares the matched
 * initial value with the selection.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Helpers;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Adapters;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Controls;

// ReSharper disable once CheckNamespace
namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.RadioGroup
{
    public class CmpRadioGroup : CmpCustomDataHoldingBase, ICustomControl, ICustomControlDataHolding
    {
        private string __selectedId;
        private RenderFragment _fragmentTextBox;

        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        #region UI RENDER ...............
        /// <summary>
        /// Inside the loop, sequence numbers 8 to 26 are reused for every button, which is how
        /// Blazor numbers repeated content.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "fieldset");
            __builder.AddAttribute(1, "class", "form-group");
            __builder.AddAttribute(2, "style", "display: " + (IsHidden ? "none" : "normal"));
            __builder.AddMarkupContent(3, "\r\n    ");
            __builder.OpenElement(4, "legend");
            __builder.AddAttribute(5, "class", "col-form-label pt-0");
            __builder.AddContent(6, Caption);
            __builder.CloseElement();
            __builder.AddMarkupContent(7, "\r\n");
            // listItems caches the model's item list on first read; a null model or list gives an
            // empty group with only the legend.
            foreach (var listItem in listItems)
            {
                __builder.AddContent(8, "        ");
                __builder.OpenElement(9, "div");
                __builder.AddAttribute(10, "class", "form-check");
                __builder.AddMarkupContent(11, "\r\n            ");
                __builder.OpenElement(12, "input");
                __builder.AddAttribute(13, "class", "form-check-input " + (listItem == listItems[0] ? "_validationClass" : ""));
                __builder.AddAttribute(14, "type", "radio");
                // The checked state is recomputed from _selectedId on every render, so a value set
                // through ControlValue shows up on the next render.
                __builder.AddAttribute(15, "checked", _selectedId == listItem.Id);
                __builder.AddAttribute(16, "name", Id);
                __builder.AddAttribute(17, "id", listItem.Id);
                // Each handler captures its own loop item, so a click sets that button's item id;
                // the posted event value is not read.
                __builder.AddAttribute(18, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => _selectedId = listItem.Id));
                __builder.AddAttribute(19, "value", listItem.Id);
                __builder.CloseElement();
                __builder.AddMarkupContent(20, "\r\n            ");
                __builder.OpenElement(21, "label");
                __builder.AddAttribute(22, "class", "form-check-label");
                __builder.AddAttribute(23, "for", listItem.Id);
                __builder.AddContent(24, listItem.Caption);
                __builder.CloseElement();
                __builder.AddMarkupContent(25, "\r\n        ");
                __builder.CloseElement();
                __builder.AddMarkupContent(26, "\r\n");
            }
            __builder.AddMarkupContent(27, "\r\n    ");
            __builder.OpenElement(28, "span");
            // The span is always rendered; without a text-box model it is hidden and holds
            // nothing, because _fragmentTextBox stays null.
            __builder.AddAttribute(29, "style", "margin-left: 15px; display: " + (HasTextBox  ? "normal" : "none"));
            __builder.AddMarkupContent(30, "\r\n        ");
            __builder.AddContent(31, _fragmentTextBox);
            __builder.AddMarkupContent(32, "\r\n    ");
            __builder.CloseElement();
            __builder.AddMarkupContent(33, "\r\n");
            __builder.CloseElement();
        }

        /// <summary>
        /// Runs each time the fragment renders, so the value lookup uses Values as it is at that
        /// render.
        /// </summary>
        private void BuildTextBox(RenderTreeBuilder builder, CustomControlTextBoxModel textBox)
        {
            // Looks up the stored value for the text box by its id; textBoxValue stays null when
            // Values is null or holds no match.
            var textBoxValue = Values?.FirstOrDefault(v => v.Id == textBox.Id);

            // The render helpers add the text box's attributes between the open and close calls,
            // so the order of these lines matters.
            builder.OpenComponent<MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.TextBox.CmpTextBox>(1);
            CustomControlRenderHelper.RenderCustomControl(builder, textBox, Values, IsReRender);
            CustomControlRenderHelper.RenderCustomControlDataHolding(this, builder, textBox, textBoxValue, AddChild, OnConditionalDisplayHandleRequest, OnValueChanged, IsReRender);
            builder.CloseComponent();
        }

        /// <summary>
        /// Handed to the render helper so the created text box is added to Children, which
        /// OnInitialized makes non-null before the fragment can render.
        /// </summary>
        private void AddChild(object value) => Children.Add((ComponentBase)value);

        #endregion

        /// <summary>
        /// Store first so that validation, the OnValueChanged listeners and the display rules see
        /// the new selection.
        /// </summary>
        private string _selectedId
        {
            get => __selectedId;
            set
            {
                __selectedId = value;
                ValidateControl(true);
                OnValueChanged.InvokeAsync(Id);
                CheckForConditionalDisplayRules(() => ControlValue);
            }
        }

        #region TEXT BOX --> fragment builds ................
        /// <summary>
        /// The nested text box comes only from the first entry of Controls, and only when that
        /// entry is a text-box model; if the first entry is any other control type, there is no
        /// text box.
        /// </summary>
        private bool HasTextBox => Controls != null && Controls.Count > 0 && Controls[0] is CustomControlTextBoxModel;
        private string TextBoxCaption => HasTextBox ? ((CustomControlTextBoxModel)Controls[0]).Caption ?? "" : "";
        private string TextBoxId => HasTextBox ? ((CustomControlTextBoxModel)Controls[0]).Id ?? "" : "text" + Id;
        #endregion

        #region Holder property implementation ...............
        /// <summary>
        /// Setting this writes __selectedId directly after matching against the items, without the
        /// setter's validation and notification.
        /// </summary>
        [Parameter]
        public string ControlValue { get => SerializeValue(__selectedId); set => __selectedId = DeserializeValue(value); }

        private string SerializeValue(string val)
        {
            return val;
        }

        /// <summary>
        /// Blank text, or an id not found among the items, gives null; a match returns the item's
        /// own id, compared as an exact string.
        /// </summary>
        private string DeserializeValue(string ser)
        {
            if (string.IsNullOrWhiteSpace(ser))
                return null;

            // radio group is always valid... can never break the rules because group is not set...
            // --> do return nothing... it will never happen that operation returns null because we know value equal one of item's id...
            var items = (ControlInfo as CustomControlRadioGroupModel)?.ItemList?.Items ?? new List<CustomListItemModel>();
            var item = items.FirstOrDefault(g => g.Id == ser);
            return item?.Id;
        }

        /// <summary>
        /// The first read fixes the list for the component's lifetime, so later reads return the
        /// same instance.
        /// </summary>
        private IList<CustomListItemModel> listItems
        {
            get
            {
                if (_listItems != null)
                    return _listItems;

                _listItems = (ControlInfo as CustomControlRadioGroupModel)?.ItemList?.Items ?? new List<CustomListItemModel>();

                return _listItems;
            }
        }
        private IList<CustomListItemModel> _listItems;
        #endregion

        #region Lifecycle methods ...........................
        /// <summary>
        /// With a text-box model, Children is created if it is still null before the fragment that
        /// adds to it can render; without one, nothing is prepared.
        /// </summary>
        protected override void OnInitialized()
        {
            // rebuild text box fragment ........
            if (HasTextBox)
            {
                if (Children == null) Children = new List<ComponentBase>();
                _fragmentTextBox = builder => BuildTextBox(builder, (CustomControlTextBoxModel)Controls[0]);
            }
        }

        #endregion

        #region Validation Logic ...............................
        /// <summary>
        /// Returns null instead of an error list, so this control reports no validation errors.
        /// </summary>
        public IList<CustomValidationErrorModel> ValidateControl(bool updateUi)
        {
            // ALWAYS VALID
            return null;
        }
        #endregion
        #region ICustomControlDataHolding Members ...............
        /// <summary>
        /// Uses the same matching as ControlValue; a null initial value with nothing selected
        /// counts as unchanged.
        /// </summary>
        public bool HasChanged => DeserializeValue(InitialValue?.Value) != __selectedId;
        #endregion
    }
}
