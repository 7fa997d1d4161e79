/*
 * Renders a labelled select list whose options come from the drop-list model's item list, with an
 * optional empty first option, a validation feedback block and help text. The selected item id is
 * the control's value. User changes go through the onchange binder into the _selectedId setter,
 * which validates, raises OnValueChanged with the Id and re-checks the conditional display rules.
 * Text that arrives through the ControlValue parameter is matched against the item ids, so an id
 * that is not in the list becomes null. Validation enforces only the required rule, and HasChanged
 * compares the matched initial value with the current selection.
 */
using System.Linq;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Adapters;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Controls;

// ReSharper disable once CheckNamespace
namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding.DropList
{
    public class CmpDropList : CmpCustomDataHoldingBase, ICustomControl, ICustomControlDataHolding
    {
        private string __selectedId;
        private RenderFragment _optionsFragment;

        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        #region UI RENDER ...............
        /// <summary>
        /// The options loop reuses sequence numbers 19 to 23 for every item, which is how Blazor
        /// expects repeated content to be numbered.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "form-group");
            __builder.AddAttribute(2, "style", "display: " + ((IsHidden) ? "none" : "normal") + "");
            __builder.AddMarkupContent(3, "\r\n    ");
            __builder.OpenElement(4, "label");
            __builder.AddAttribute(5, "for", Id);
            __builder.AddContent(6, Caption);
            __builder.CloseElement();
            __builder.AddMarkupContent(7, "\r\n    ");
            __builder.OpenElement(8, "select");
            __builder.AddAttribute(9, "class", "form-control " + (_validationClass) + "");
            __builder.AddAttribute(10, "style", "max-width: " + (MaxWidth) + "");
            __builder.AddAttribute(11, "id", Id);
            // Points the select at the help block rendered below, whose id is Id followed by
            // _help; without help text the attribute is an empty string.
            __builder.AddAttribute(12, "aria-describedby", string.IsNullOrWhiteSpace(HelpText) ? "" : Id + "_help");
            __builder.AddAttribute(13, "value", BindConverter.FormatValue(_selectedId));
            // The binder stores the posted option value, which is the item id, through the
            // _selectedId setter.
            __builder.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder<string>(this, __value => _selectedId = __value, _selectedId));
            __builder.SetUpdatesAttributeName("value");
            __builder.AddMarkupContent(15, "\r\n");
            // The empty option appears unless the model sets ExcludeEmptyFirstItem; a null
            // ControlInfo, or one that is not a drop-list model, counts as false. The empty option
            // has no value attribute, so choosing it posts an empty string.
            if (!((ControlInfo as CustomControlDropListModel)?.ExcludeEmptyFirstItem ?? false))
            {
                __builder.AddContent(16, "            ");
                __builder.OpenElement(17, "option");
                __builder.CloseElement();
                __builder.AddMarkupContent(18, "\r\n");
            }
            // A null model or item list renders no items, only the optional empty option.
            foreach (var item in (ControlInfo as CustomControlDropListModel)?.ItemList?.Items ?? new List<CustomListItemModel>())
            {
                __builder.AddContent(19, "            ");
                __builder.OpenElement(20, "option");
                __builder.AddAttribute(21, "value", item?.Id);
                __builder.AddContent(22, item?.Caption);
                __builder.CloseElement();
                __builder.AddMarkupContent(23, "\r\n");
            }
            __builder.AddContent(24, "    ");
            __builder.CloseElement();
            __builder.AddMarkupContent(25, "\r\n\r\n");
            // The feedback div is only emitted when validation is enabled for this control's
            // model; its text is _invalidMessage.
            if ((ControlInfo != null && CustomControlParameterAdapter.GetIsValidationEnabled(ControlInfo)))
            {
                __builder.AddContent(26, "        ");
                __builder.OpenElement(27, "div");
                __builder.AddAttribute(28, "class", "invalid-feedback");
                __builder.AddContent(29, _invalidMessage);
                __builder.CloseElement();
                __builder.AddMarkupContent(30, "\r\n");
            }
            __builder.AddMarkupContent(31, "\r\n");
            if (!string.IsNullOrWhiteSpace(HelpText))
            {
                __builder.AddContent(32, "        ");
                __builder.OpenElement(33, "div");
                __builder.AddAttribute(34, "id", "" + (Id) + "_help");
                __builder.AddAttribute(35, "class", "text-muted");
                __builder.OpenElement(36, "small");
                __builder.AddContent(37, HelpText);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(38, "\r\n");
            }
            __builder.CloseElement();
        }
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

        #region Holder property implementation ...............
        /// <summary>
        /// Setting this goes straight to __selectedId after matching against the item list,
        /// skipping validation and change notification.
        /// </summary>
        [Parameter]
        public string ControlValue { get => SerializeValue(__selectedId); set => __selectedId = DeserializeValue(value); }

        #endregion

        #region Lifecycle methods ...........................
        protected override void OnInitialized()
        {
            _optionsFragment = builder => BuildOptions(builder);
        }

        private void BuildOptions(RenderTreeBuilder builder)
        {
            if (!((ControlInfo as CustomControlDropListModel)?.ExcludeEmptyFirstItem ?? false))
            {
                builder.OpenElement(1, "option");
                builder.CloseElement();
            }
            foreach (var item in (ControlInfo as CustomControlDropListModel)?.ItemList?.Items ?? new List<CustomListItemModel>())
            {
                builder.OpenElement(2, "option");
                builder.AddAttribute(3, "value", item?.Id ?? "");
                builder.AddContent(4, item?.Caption ?? "");
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Returns the matching item's own id, or null for blank text or an id absent from the
        /// list; with items a and b, the text a gives a and the text c gives null.
        /// </summary>
        private string DeserializeValue(string ser)
        {
            if (string.IsNullOrWhiteSpace(ser))
                return null;

            // invalid value ---> is impossible because it is not synthax related --> the value is taken from select items ....
            var items = (ControlInfo as CustomControlDropListModel)?.ItemList?.Items ?? new List<CustomListItemModel>();
            // Matching uses string equality, so it is exact and case-sensitive.
            var item = items.FirstOrDefault(g => g.Id == ser);
            return item?.Id;
        }

        private string SerializeValue(string val)
        {
            return val;
        }
        #endregion

        #region Validation Logic ...............................
        /// <summary>
        /// Only a required rule can fail, and it fails when nothing or the empty option is
        /// selected.
        /// </summary>
        public IList<CustomValidationErrorModel> ValidateControl(bool updateUi)
        {
            return ValidateControl(updateUi, validateRule =>
            {
                if (validateRule.IsRequired)
                {
                    return !string.IsNullOrEmpty(_selectedId);
                }

                return true;
            });
        }
        #endregion
        #region ICustomControlDataHolding Members ...............
        /// <summary>
        /// The initial value goes through the same item matching, and the comparison is by string
        /// value, so an initial null against a selected empty string counts as a change.
        /// </summary>
        public bool HasChanged => DeserializeValue(InitialValue?.Value) != __selectedId;
        #endregion
    }
}
