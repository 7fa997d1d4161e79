/*
 * Base class for data-holding form controls: it reads caption, id, help text and validation rules
 * from the ControlInfo model and gives subclasses shared rendering values. Subclasses hand it a
 * value getter to raise show/hide requests for other controls, and a per-rule check to run
 * validation. Visibility and validation state live in fields here, which the subclass's
 * BuildRenderTree reads. Changes reach the parent through the EventCallback parameters, and
 * RefreshComponentAsync forces a re-render from outside the renderer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Adapters;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Controls;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Enums;
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.DataHolding
{
    public class CmpCustomDataHoldingBase : ComponentBase
    {
        private bool _isReRender = false;
        private bool _isHidden { get; set; }
        /// <summary>
        /// Appended to the control's class attribute: "is-invalid" after a failed validation run
        /// with updateUi set, empty otherwise.
        /// </summary>
        protected string _validationClass = "";

        protected string _invalidMessage { get; set; }

        public string Caption
        {
            get => this.ControlInfo?.GetCaption();
        }

        public IList<CustomControlValidationModel> Validations
        {
            get => this.ControlInfo?.GetValidations();
        }

        public string HelpText
        {
            get => this.ControlInfo?.GetHelpText();
        }

        public IList<ComponentBase> Children { get; set; }

        public string Id
        {
            get => this.ControlInfo?.GetId();
        }

        [Parameter]
        public CustomControlBaseModel ControlInfo { get; set; }

        [Parameter]
        public CtrlWithValueModel InitialValue { get; set; }

        [Parameter]
        public EventCallback<string> OnValueChanged { get; set; }

        [Parameter]
        public EventCallback<string> OnConditionalDisplayHandleRequest { get; set; }

        [Parameter]
        public IList<CustomControlBaseModel> Controls { get; set; }

        [Parameter]
        public IList<CtrlWithValueModel> Values { get; set; }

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

        [Parameter]
        public bool IsHidden
        {
            get
            {
                return _isHidden;
            }
            set
            {
                _isHidden = value;
                Console.WriteLine($"{Id}._isHidden={_isHidden}");
            }
        }

        protected string MaxWidth
        {
            // ControlInfo.MaxWidth 300 with Pixel gives "300px", and with any other unit type
            // "300em"; a width of 0 or below, or a null ControlInfo, gives "none".
            get => (this.ControlInfo?.MaxWidth ?? 0) > 0 ? $"{this.ControlInfo.MaxWidth}{(this.ControlInfo.MaxWidthType == eLengthUnitTypeModel.Pixel ? "px" : "em")}" : "none" ;
        }

        /// <summary>
        /// Does nothing unless the model is a data-holding model with a ConditionalDisplayRule;
        /// otherwise it sends one request per target of that rule.
        /// </summary>
        protected void CheckForConditionalDisplayRules(Func<string> getValue)
        {
            var controlAsData = this.ControlInfo as CustomControlDataHoldingModel;

            if (controlAsData == null || controlAsData.ConditionalDisplayRule == null)
                return;
            
            // getValue is only called once a rule exists, and then once for all targets.
            var value = getValue();

            foreach (var target in controlAsData.ConditionalDisplayRule.Targets)
            {
                // The first rule whose Value equals the current value exactly decides visibility;
                // if none matches, the target's DefaultIsVisible applies.
                var rule = target.Rules.FirstOrDefault(g => g.Value == value);
                var isVisible = rule?.IsVisible ?? target.DefaultIsVisible;
                var isHidden = !isVisible;

                // The message carries the hidden flag, not visibility: target "city" with a
                // matching rule IsVisible=false sends "city:True".
                OnConditionalDisplayHandleRequest.InvokeAsync($"{target.ControlId}:{isHidden}");
            }
        }

        public async Task RefreshComponentAsync()
        {
            var controlAsData = this.ControlInfo as CustomControlDataHoldingModel;

            Console.WriteLine("Refreshing ocmponent..." + controlAsData?.Id);
            // InvokeAsync moves StateHasChanged onto the component's dispatcher, so this can be
            // awaited from code outside the render cycle.
            await InvokeAsync(() => { StateHasChanged(); });
        }

        /// <summary>
        /// Runs doValidate on every rule and collects one error per rule that returns false;
        /// updateUi also sets the CSS class and message used in rendering.
        /// </summary>
        protected IList<CustomValidationErrorModel> ValidateControl(bool updateUi, Func<CustomControlValidationModel, bool> doValidate)
        {
            var validations = this.ControlInfo?.GetValidations();

            // A control with no rules yields an empty list, and with updateUi it clears the
            // invalid class.
            if (validations == null)
                validations = new List<CustomControlValidationModel>();

            var res = new List<CustomValidationErrorModel>();

            foreach (var v in validations)
            {
                var pass = doValidate(v);
                
                if (!pass)
                {
                    res.Add(new CustomValidationErrorModel()
                    {
                        ValidationInfo = v,
                        DefaultMessage = "This field is required"
                    });
                }
            }

            if (updateUi)
            {
                var isInvalid = res.Count > 0;

                if (isInvalid)
                {
                    _validationClass = "is-invalid";
                    // Only the first failed rule's message is shown even if several fail; on
                    // success just the class is cleared and the old message text stays in the
                    // field.
                    _invalidMessage = CustomControlParameterAdapter.GetValidationErrorMessage(res.First());
                }
                else
                    _validationClass = "";
            }

            return res;
        }
    }
}
