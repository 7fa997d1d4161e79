// Stand-in for Blazored.Modal (not served by the registry): the service that opens dialogs,
// and what a dialog closes with.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Blazored.Modal.Services;

namespace Blazored.Modal.Services
{
    public interface IModalService
    {
        /// <summary>
        /// Only the three-argument Show exists here; Blazored.Modal's IModalService also offers
        /// overloads taking just a title, or nothing.
        /// </summary>
        IModalReference Show<T>(string title, ModalParameters parameters, ModalOptions options) where T : IComponent;
    }

    public interface IModalReference
    {
        /// <summary>
        /// Completes when the dialog closes, with what it closed with.
        /// </summary>
        Task<ModalResult> Result { get; }
    }
}

namespace Blazored.Modal
{
    public class ModalResult
    {
        public object Data { get; private set; }

        public static ModalResult Ok(object data) => new ModalResult { Data = data };

        /// <summary>
        /// In this stub a Cancel result differs from Ok(null) in nothing, unlike Blazored.Modal,
        /// whose ModalResult carries a Cancelled flag.
        /// </summary>
        public static ModalResult Cancel() => new ModalResult();
    }

    public class ModalParameters
    {
        internal Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        public void Add(string name, object value) => Values[name] = value;
    }

    public class ModalOptions
    {
        public bool HideCloseButton { get; set; }
        public bool HideHeader { get; set; }
    }

    /// <summary>
    /// One open dialog; it is cascaded to the dialog's content, which closes it with a result.
    /// </summary>
    public class BlazoredModalInstance : IModalReference
    {
        private readonly TaskCompletionSource<ModalResult> _result = new TaskCompletionSource<ModalResult>();
        private readonly ModalService _service;

        internal BlazoredModalInstance(ModalService service, Type componentType, string title, ModalParameters parameters, ModalOptions options)
        {
            _service = service;
            ComponentType = componentType;
            Title = title;
            Parameters = parameters ?? new ModalParameters();
            Options = options ?? new ModalOptions();
        }

        internal Type ComponentType { get; }
        internal string Title { get; }
        internal ModalParameters Parameters { get; }
        internal ModalOptions Options { get; }

        public Task<ModalResult> Result => _result.Task;

        public Task CloseAsync(ModalResult result)
        {
            _service.Close(this);
            _result.TrySetResult(result);
            return Task.CompletedTask;
        }
    }

    public class ModalService : IModalService
    {
        internal List<BlazoredModalInstance> Open { get; } = new List<BlazoredModalInstance>();

        internal event Action Changed;

        public IModalReference Show<T>(string title, ModalParameters parameters, ModalOptions options) where T : IComponent
        {
            var instance = new BlazoredModalInstance(this, typeof(T), title, parameters, options);
            Open.Add(instance);
            Changed?.Invoke();
            return instance;
        }

        internal void Close(BlazoredModalInstance instance)
        {
            Open.Remove(instance);
            Changed?.Invoke();
        }
    }

    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazoredModal(this IServiceCollection services)
        {
            return services.AddScoped<IModalService, ModalService>();
        }
    }
}
