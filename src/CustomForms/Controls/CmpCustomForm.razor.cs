/*
 * Renders a form as one CmpPanel built from FormControls and FormValues, and keeps a reference to
 * that panel so later calls can walk the rendered component tree. Before rendering,
 * OnParametersSetAsync sets IsHidden on the control models from conditional display rules and the
 * supplied values. After rendering, visibility requests from child controls are applied to the
 * live components, found by id. ValidateFormAsync and CollectFormValues gather the visible
 * data-holding components from the panel's Children, and ResetForm swaps in new models and values
 * and makes them be pushed to the children again.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Layout;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using System.Collections.Generic;
using System.Linq;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Adapters;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Controls
{
    public class CmpCustomForm : ComponentBase
    {
        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        [Parameter]
        public IList<CustomControlBaseModel> FormControls { get; set; }
        [Parameter]
        public IList<CtrlWithValueModel> FormValues { get; set; }
        /// <summary>
        /// Set by the reference capture during rendering and null until the first render; in that
        /// case ValidateFormAsync and CollectFormValues return empty lists.
        /// </summary>
        private CmpPanel _pData;

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<CmpPanel>(0);
			builder.AddAttribute(1, "OnValueChanged", EventCallback.Factory.Create<string>(this, HandleOnValueChanged));
			builder.AddAttribute(2, "OnConditionalDisplayHandleRequest", EventCallback.Factory.Create<string>(this, HandleOnConditionalDisplayHandleRequest));
			builder.AddAttribute(3, "Controls", FormControls);
			builder.AddAttribute(4, "Values", FormValues);
			builder.AddComponentReferenceCapture(5, value => _pData = (CmpPanel)value);
			builder.CloseComponent();
		}

		public void HandleOnValueChanged(string id)
		{
			var changedControl = FindDataHoldingControl(_pData?.Children, id);
			if (changedControl != null)
				Console.WriteLine("todo");
			else
				Console.WriteLine("Couldn't find control with value=" +(id??"NULL"));
		}

		/// <summary>
		/// Returns early, without calling the base implementation, when either list is null or
		/// FormControls is empty; an empty FormValues list still gets through.
		/// </summary>
		protected override async Task OnParametersSetAsync()
	    {
		    //validate form set
		    if (FormControls == null || FormValues == null || FormControls.Count<1)
		    {
			    Console.WriteLine("No form controls - skipping:FormControls=" + (FormControls?.Count.ToString() ?? "NULL") + 
			                      ":FormValues=" + (FormValues?.Count.ToString() ?? "NULL"));
			    return;
		    }
			
			Console.WriteLine("Rendering form controls..." + (FormControls?.Count.ToString() ?? "0"));
			//validate form set - end

			//setup initial visible/hidden
			SetupInitialVisibleForConditionalDisplayControls(FormControls);
			//setup initial visible/hidden - end
			await base.OnParametersSetAsync();
		}
		/*
	     * 1. gather data holding controls which have ConditionalDisplayRule.Targets (not empty)
		 * 1. get value from provided FormValues
		 * 2. apply "visibility behaviour"
		 */
		private void SetupInitialVisibleForConditionalDisplayControls(IList<CustomControlBaseModel> controls)
	    {
		    // Walks the model tree depth-first. Layout models are recursed into and data-holding
		    // models are not, so rules are read only from data-holding controls reachable through
		    // layouts.
		    foreach(var ccd in controls)
		    {
				var item = ccd as CustomControlDataHoldingModel;
				Console.WriteLine("ccd as CustomControlDataHolding=" + (item?.ToString()??"NULL"));
				if (item != null)
			    {
				    var conditionalRule = item.ConditionalDisplayRule;
				    if (conditionalRule!=null && conditionalRule.Targets!=null && conditionalRule.Targets.Count>0)
				    {
					    string panelControlId = item.Id;
					    Console.WriteLine("SetupInitialVisibleForConditionalDisplayControls:id=" + panelControlId);

					    // The source control's value comes only from FormValues, matched by Id;
					    // with no entry or a null value, its targets keep whatever IsHidden they
					    // already had.
					    var value = FormValues.FirstOrDefault(g => g.Id == panelControlId)?.Value;
					    Console.WriteLine("SetupInitialVisibleForConditionalDisplayControls:value=" + (value??string.Empty));
						if (value != null)
					    {
						    foreach (var conditionalTarget in conditionalRule.Targets)
						    {
							    var targetControlId = conditionalTarget.ControlId;  
							    // Searches from the top-level FormControls rather than from the
							    // list currently being walked.
							    var targetControl = Entity.CustomForms.Adapters.CustomControlBaseAdapter.FindControlDataHolding(this.FormControls, targetControlId);
							    Console.WriteLine("targetcontrol:id=" + targetControlId + ":found=" + (targetControl == default ? "null" : "not null"));
							    if (targetControl == default) continue;

							    // Example: value "B" with rules A visible and B hidden gives
							    // IsHidden true; value "C" matches no rule and falls back to
							    // DefaultIsVisible.
							    var rule = conditionalTarget.Rules.FirstOrDefault(g => g.Value == value);
							    
							    //if not found, use default
							    var isVisible = rule?.IsVisible ?? conditionalTarget.DefaultIsVisible;						    
							    Console.WriteLine($"SetupInitialVisibleForConditionalDisplayControls:TargetId={targetControlId}:isVisible={isVisible}");
							    // This sets IsHidden on the model, which the render helper passes
							    // to the component as its IsHidden parameter when the render is
							    // not a re-render.
							    targetControl.IsHidden = !isVisible;							   
						    }	
					    }
					}
			    }
			    else
			    {
				    var layout = ccd as CustomControlLayoutModel;
					Console.WriteLine("ccd as CustomControlLayout=" + (layout?.ToString()??"NULL"));
					if (layout != null) 
						SetupInitialVisibleForConditionalDisplayControls(layout.Children);
			    }
			    
		    }

	    }

		/// <summary>
		/// Expects "id:flag". For example, "city:true" gives ind 4 and id "city" and hides it,
		/// while "city:yes" fails to parse, leaves isHidden false and so shows it; ":true", a
		/// string with no colon and null all return at once because ind is below 1.
		/// </summary>
		protected async Task HandleOnConditionalDisplayHandleRequest(string idWithIsHidden)
		{
			Console.WriteLine("OnConditionalDisplayHandleRequest::" + idWithIsHidden);
			var ind = (idWithIsHidden??"").IndexOf(':');
			if (ind<1) return;

			var id = idWithIsHidden.Substring(0, ind);
			var found = FindDataHoldingControl(_pData.Children, id);
			if (found == null) return;

			bool.TryParse(idWithIsHidden.Substring(ind + 1), out var isHidden);
			found.IsHidden = isHidden;
			
			await found.RefreshComponentAsync();
			Console.WriteLine($"CtrlCustomForm:HandleOnConditionalDisplayHandleRequest:SetIsHidden(id={id}:b={isHidden}");
		}
		/// <summary>
		/// Depth-first search of live components for a data-holding one whose ControlInfo Id
		/// matches. Data-holding components are not searched into, only other components that have
		/// children; returns the first match or null.
		/// </summary>
		private ICustomControl FindDataHoldingControl(IList<ComponentBase> panelControls, string id)
		{
			if (panelControls == null) return null;

			foreach (var panelControl in panelControls)
			{
				var panelsChildCmpCustCtrl = (ICustomControl)panelControl;
				if (panelsChildCmpCustCtrl is ICustomControlDataHolding)
				{
					var controlInfo = panelsChildCmpCustCtrl.ControlInfo as CustomControlDataHoldingModel;
					if (controlInfo != null && (controlInfo.Id == id)) 
						return panelsChildCmpCustCtrl;
				}
				else if (panelsChildCmpCustCtrl.Children != null && panelsChildCmpCustCtrl.Children.Count>0)
				{
					var found = FindDataHoldingControl(panelsChildCmpCustCtrl.Children, id);
					if (found != null) return found;
				}
			}
			return null;
		}
		/// <summary>
		/// Collects components of type T depth-first, and a match is added without being descended
		/// into. With excludeHiddenControls a hidden match is not added, but it then falls to the
		/// else branch, so its children are still searched.
		/// </summary>
		private void GetControls<T>(IList<ComponentBase> panelControls, IList<T> ctrls, bool excludeHiddenControls = false)
		{
			if (panelControls == null) return;

			foreach (var panelControl in panelControls)
			{
				var panelsChildCmpCustCtrl = (ICustomControl)panelControl;
				if ((!excludeHiddenControls || !panelsChildCmpCustCtrl.IsHidden) && panelsChildCmpCustCtrl is T)
				{
					ctrls.Add((T)panelsChildCmpCustCtrl);
				}
				else if (panelsChildCmpCustCtrl.Children != null && panelsChildCmpCustCtrl.Children.Count>0)
				{
					GetControls<T>(panelsChildCmpCustCtrl.Children, ctrls, excludeHiddenControls);
				}
			}
		}

		protected override void OnAfterRender(bool firstRender)
		{
			
		}
		/// <summary>
		/// Only visible data-holding components are validated. Each is refreshed right after its
		/// own ValidateControl call, one at a time, and the errors are concatenated in tree order.
		/// </summary>
		public async Task<IList<CustomValidationErrorModel>> ValidateFormAsync()
		{
			var errors = new List<CustomValidationErrorModel>();
			var controls = new List<ICustomControlDataHolding>();
			GetControls<ICustomControlDataHolding>(_pData?.Children, controls, true);

			foreach (var item in controls)
			{
				var controlErrors = item.ValidateControl(true);
				if (controlErrors != null)
					errors.AddRange(controlErrors);
				await ((ICustomControl)item).RefreshComponentAsync();
			}
			return errors;
		}
		/// <summary>
		/// Returns an (Id, value) pair for each visible data-holding component. With
		/// excludeUnchanged, the default, only those whose HasChanged is true are included, and in
		/// both modes a null ControlValue is left out.
		/// </summary>
		public IList<CtrlWithValueModel> CollectFormValues(bool excludeUnchanged = true)
		{
			var controls = new List<ICustomControlDataHolding>();
			GetControls<ICustomControlDataHolding>(_pData?.Children, controls, true);
			var values = new List<CtrlWithValueModel>();

			foreach (var item in controls)
				if (!excludeUnchanged || item.HasChanged)
				{
					var value = item.ControlValue;
					if (value != null)
						values.Add(new CtrlWithValueModel(item.Id, value));
				}

			return values;
		}

		/// <summary>
		/// Marshals onto the renderer's context so the call is allowed from outside it; clearing
		/// IsReRender first makes the next render push InitialValue, ControlValue and IsHidden
		/// again, after the parameter-set logic has computed the new controls' visibility.
		/// </summary>
		public void ResetForm(IList<CustomControlBaseModel> controls, IList<CtrlWithValueModel> values)
		{
			this.InvokeAsync(async () =>
			{
				if (_pData != null) _pData.IsReRender = false;
				// Clears the flag on every nested component as well as on the panel.
				ResetIsReRender(_pData?.Children);

				this.FormControls = controls;
				this.FormValues = values;
				// Called directly so visibility is recomputed on the new models before
				// StateHasChanged queues the render.
				await OnParametersSetAsync();
				this.StateHasChanged();
			});
		}

		private void ResetIsReRender(IList<ComponentBase> controls)
		{
			if (controls == null) return;

			foreach (var cCmp in controls)
			{
				// Components that are not ICustomControl are skipped together with anything
				// beneath them.
				var panelsChildCmpCustCtrl = cCmp as ICustomControl;
				if (panelsChildCmpCustCtrl == default) continue;

				panelsChildCmpCustCtrl.IsReRender = false;
				ResetIsReRender(panelsChildCmpCustCtrl.Children);
			}
		}
	}
}
