/*
 * Emits the render-tree frames for a list of control models. Each model becomes a component of the
 * type mapped from it and receives its model, the re-render flag, its child models and the values
 * that belong to those children. Layout and data-holding models then get forwarded OnValueChanged
 * and OnConditionalDisplayHandleRequest callbacks, plus a reference capture that appends the
 * created component to the caller's children list. Data-holding models also receive their initial
 * value, current value and IsHidden unless the render is a re-render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Entities;
using MitaLix.Common.Client.Blazor.Entity.CustomForms;
using MitaLix.Common.Client.Blazor.Entity.CustomForms.Adapters;
using Microsoft.AspNetCore.Components.Forms;
using MitaLix.Common.Client.Blazor.Components.CustomForms.Controls.Layout;

namespace MitaLix.Common.Client.Blazor.Components.CustomForms.Helpers
{
    public static class CustomControlRenderHelper
    {
        /// <summary>
        /// Models that are neither layout nor data-holding get only the common attributes, with no
        /// callbacks and no reference capture, so they never appear in children. A null controls
        /// list renders nothing.
        /// </summary>
        public static void RenderCustomControl(ComponentBase parentControl, RenderTreeBuilder builder, IList<ComponentBase> children, IList<CustomControlBaseModel> controls, 
            IList<CtrlWithValueModel> values, EventCallback<string> onConditionalDisplayHandleRequest, EventCallback<string> onValueChanged, bool isReRender)
        {
            if (controls == null) return;
            foreach (var control in controls)
            {
                //add control
                var controlType = Controls.Entities.CustomControlTypeMapper.GetCustomControlType(control);
                builder.OpenComponent(0, controlType);

                //add conmon parameters
                RenderCustomControl(builder, control, values, isReRender);

                //panel - parent of a control
                if (control is CustomControlLayoutModel layoutControl)
                    RenderCustomControlDataLayout(parentControl, builder, layoutControl, (__value) => children.Add((ComponentBase)__value), onConditionalDisplayHandleRequest, onValueChanged, isReRender);
                //data holding parameters
                else if (control is CustomControlDataHoldingModel cdc)
                {
                    // Matched by Id; a control without an entry gets a null value, so its
                    // ControlValue is null.
                    var value = values?.FirstOrDefault(g => g.Id == cdc.Id);
                    RenderCustomControlDataHolding(parentControl, builder, cdc, value, (__value) => children.Add((ComponentBase)__value), 
                        onConditionalDisplayHandleRequest, onValueChanged, isReRender);
                }

                builder.CloseComponent();
            }
        }

        public static void RenderCustomControl(RenderTreeBuilder builder, CustomControlBaseModel control, IList<CtrlWithValueModel> values, bool isReRender)
        {
            builder.AddAttribute(1, "ControlInfo", control);
            builder.AddAttribute(2, "IsReRender", isReRender);
            var childControls = control.Children;
            builder.AddAttribute(3, "Controls", childControls);
            // Each control only sees values whose Id is among its children's ids. A null values
            // list becomes an empty list, so Values is never null.
            var childIds = CustomControlParameterAdapter.GetChildIds(childControls);
            var confValues = values?.Where(g => childIds.Contains(g.Id)).ToList() ??
                             new List<CtrlWithValueModel>();
            builder.AddAttribute(4, "Values", confValues);
        }

        public static void RenderCustomControlDataLayout(ComponentBase parentControl, RenderTreeBuilder builder, CustomControlLayoutModel layoutControl,
            Action<object> onComponentReferenceCapture, EventCallback<string> onConditionalDisplayHandleRequest, EventCallback<string> onValueChanged, 
            bool isReRender)
        {
            // With parentControl as receiver, Blazor routes the event through that component,
            // which by default re-renders it after the forwarded handler runs.
            builder.AddAttribute(5, "OnValueChanged",
                EventCallback.Factory.Create<string>(parentControl, (s) => { onValueChanged.InvokeAsync(s); }));	
            builder.AddAttribute(6, "OnConditionalDisplayHandleRequest",
                EventCallback.Factory.Create<string>(parentControl, (s) => { onConditionalDisplayHandleRequest.InvokeAsync(s); }));

            builder.AddComponentReferenceCapture(8, __value => onComponentReferenceCapture(__value));
        }
        public static void RenderCustomControlDataHolding(ComponentBase parentControl, RenderTreeBuilder builder, CustomControlDataHoldingModel cdc,
            CtrlWithValueModel value,
            Action<object> onComponentReferenceCapture, EventCallback<string> onConditionalDisplayHandleRequest, EventCallback<string> onValueChanged, bool isReRender)
        {
            // On a re-render these three are left out, so the component keeps the value and
            // visibility it already holds instead of being reset to the model's.
            if (!isReRender)
            {
                builder.AddAttribute(3, "InitialValue", value);
                builder.AddAttribute(4, "ControlValue", value?.Value);
                builder.AddAttribute(5, "IsHidden", cdc.IsHidden);
            }	

            builder.AddAttribute(6, "OnValueChanged",
                EventCallback.Factory.Create<string>(parentControl, (s) => { onValueChanged.InvokeAsync(s); }));	
            builder.AddAttribute(7, "OnConditionalDisplayHandleRequest",
                EventCallback.Factory.Create<string>(parentControl, (s) => { onConditionalDisplayHandleRequest.InvokeAsync(s); }));

            builder.AddComponentReferenceCapture(8, __value => onComponentReferenceCapture(__value));
        }

    }
}
