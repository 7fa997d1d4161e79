/*
 * Layout control that renders a card with an optional caption header and a body. The body content
 * comes from CustomControlRenderHelper, which gets this panel's Controls, Values, Children and
 * both callbacks. The panel holds no value of its own: validation returns null and HasChanged is
 * always false. Visibility, border and line height are all applied through inline style and class
 * strings built from the panel model.
 */
using System;
using System.Collections.Generic;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading.Tasks;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Helpers;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Controls;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Layout
{
    public class CmpPanel : ComponentBase, ICustomControl, ICustomControlLayout
    {
        private bool _isReRender = false;
        /// <summary>
        /// Built once in OnInitialized and reused for every render of the card body.
        /// </summary>
        private Microsoft.AspNetCore.Components.RenderFragment _formFragment;
        private string Caption
        {
            // A caption of only whitespace trims to "", which hides the header below.
            get => (this.ControlInfo?.Caption ?? "").Trim();
        }

        private string BorderClass
        {
            // Gives "border-0" only when the model is a panel with HideBorder true; any other
            // model gives "".
            get => (this.ControlInfo as CustomControlPanelModel)?.HideBorder ?? false ? "border-0" : "";
        }

        private string Styles
        {
            get
            {
                // LineHeight "1.5" yields "line-height: 1.5; "; an empty or missing value adds no
                // style.
                string lineHeight = (this.ControlInfo as CustomControlPanelModel)?.LineHeight;

                if (string.IsNullOrWhiteSpace(lineHeight))
                    return "";

                return $"line-height: {lineHeight}; ";
            }
        }

        private string HelpText { get; set; }
        public IList<ComponentBase> Children { get; set; }

        public CustomControlValidationModel Validation { get; set; }

        [Parameter]
        public IList<CustomControlBaseModel> Controls { get; set; }

        [Parameter]
        public IList<CtrlWithValueModel> Values { get; set; }

        [Parameter]
        public CustomControlBaseModel ControlInfo { get; set; }

        [Parameter]
        public EventCallback<string> OnValueChanged { get; set; }
        [Parameter]
        public EventCallback<string> OnConditionalDisplayHandleRequest { get; set; }

        [Parameter]
        public bool IsHidden { get; set; }

        [Parameter]
        public bool IsReRender
        {
            get
            {
                return _isReRender;
            }
            set
            {
                _isReRender = value;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card " + BorderClass);
            // A hidden panel with line height 1.5 gets "line-height: 1.5;  display: none".
            builder.AddAttribute(2, "style", Styles + " display: " + (IsHidden ? "none" : "normal"));

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-header");
            // With no caption the header stays in the tree but is hidden.
            builder.AddAttribute(5, "style", Caption.Length > 0 ? "" : "display: none;");
            builder.AddContent(6, Caption);
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "card-body");
            builder.AddContent(9, _formFragment);
            builder.CloseElement();

            builder.CloseElement();
        }

        public async Task RefreshComponentAsync()
        {
            System.Console.WriteLine("Refreshing ocmponent...");
            await InvokeAsync(() => { StateHasChanged(); });
        }

        /// <summary>
        /// Returns null, not an empty list, so a caller that merges errors must check for null.
        /// </summary>
        public IList<CustomValidationErrorModel> ValidateControl(bool updateUi)
        {
            // No values to evaluate here...
            return null;
        }        

        protected override void OnInitialized()
        {
            // The lambda runs on each render of the fragment, not once here, so the code inside it
            // repeats per render.
            _formFragment = builder =>
            {
                System.Console.WriteLine($"OnInitialized");

                if (Children == null)
                {
                    Children = new List<ComponentBase>();
                }

                // The first render passes false for the re-render flag; from then on it passes
                // true, unless the parent resets it through the IsReRender parameter.
                CustomControlRenderHelper.RenderCustomControl(this, builder, Children, this.Controls, this.Values, OnConditionalDisplayHandleRequest, OnValueChanged, _isReRender);
                _isReRender = true;
            };
        }

        public bool HasChanged
        {
            get => false;
        }
    }
}
