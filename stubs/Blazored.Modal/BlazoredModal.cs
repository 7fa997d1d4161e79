// Stand-in for Blazored.Modal (not served by the registry): the host component an app places
// once; it renders each open dialog.
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Blazored.Modal.Services;

namespace Blazored.Modal
{
    public class BlazoredModal : ComponentBase, IDisposable
    {
        [Inject]
        private IModalService ModalService { get; set; }

        private ModalService Service => (ModalService)ModalService;

        protected override void OnInitialized()
        {
            Service.Changed += OnChanged;
        }

        private void OnChanged() => InvokeAsync(StateHasChanged);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            foreach (var instance in Service.Open.ToArray())
            {
                builder.OpenElement(0, "div");
                builder.SetKey(instance);
                builder.AddAttribute(1, "class", "blazored-modal-container");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "blazored-modal");
                builder.AddAttribute(4, "role", "dialog");
                if (!instance.Options.HideHeader)
                {
                    builder.OpenElement(5, "h3");
                    builder.AddAttribute(6, "class", "blazored-modal-title");
                    builder.AddContent(7, instance.Title);
                    builder.CloseElement();
                }
                if (!instance.Options.HideCloseButton)
                {
                    builder.OpenElement(8, "button");
                    builder.AddAttribute(9, "class", "blazored-modal-close");
                    builder.AddAttribute(10, "aria-label", "close");
                    builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => instance.CloseAsync(ModalResult.Cancel())));
                    builder.AddContent(12, "×");
                    builder.CloseElement();
                }
                builder.OpenComponent<CascadingValue<BlazoredModalInstance>>(13);
                builder.AddAttribute(14, "Value", instance);
                builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent(0, instance.ComponentType);
                    foreach (var parameter in instance.Parameters.Values)
                        content.AddAttribute(1, parameter.Key, parameter.Value);
                    content.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        public void Dispose()
        {
            Service.Changed -= OnChanged;
        }
    }
}
