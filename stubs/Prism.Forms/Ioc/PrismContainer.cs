// Stand-in of Prism.Forms, written for this app's headless host: the container behind IContainerRegistry and
// IContainerProvider. A type is built through its constructor with the most parameters that can all be resolved.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);

        T Resolve<T>();
    }

    public interface IContainerRegistry
    {
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;

        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        IContainerRegistry RegisterInstance<T>(T instance);

        IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page;

        IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page where TViewModel : class;
    }

    internal sealed class PrismContainer : IContainerRegistry, IContainerProvider
    {
        internal static PrismContainer Current;

        readonly Dictionary<Type, Func<Dictionary<Type, object>, object>> _factories = new Dictionary<Type, Func<Dictionary<Type, object>, object>>();
        readonly Dictionary<string, Type> _views = new Dictionary<string, Type>();
        readonly Dictionary<Type, Type> _viewModels = new Dictionary<Type, Type>();

        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom
        {
            _factories[typeof(TFrom)] = overrides => Create(typeof(TTo), overrides);
            return this;
        }

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            object instance = null;
            var gate = new object();
            _factories[typeof(TFrom)] = overrides =>
            {
                lock (gate)
                    return instance ?? (instance = Create(typeof(TTo), null));
            };
            return this;
        }

        public IContainerRegistry RegisterInstance<T>(T instance)
        {
            _factories[typeof(T)] = _ => instance;
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page
        {
            _views[name ?? typeof(TView).Name] = typeof(TView);
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page where TViewModel : class
        {
            _viewModels[typeof(TView)] = typeof(TViewModel);
            return RegisterForNavigation<TView>(name);
        }

        internal void RegisterFactory(Type type, Func<object> factory) => _factories[type] = _ => factory();

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type) => Resolve(type, (Dictionary<Type, object>)null);

        internal object Resolve(Type type, params (Type Type, object Instance)[] overrides)
            => Resolve(type, overrides?.ToDictionary(o => o.Type, o => o.Instance));

        internal Type ViewTypeFor(string name) => _views.TryGetValue(name, out var type) ? type : null;

        // DalriRa.Views.XPage -> DalriRa.ViewModels.XPageViewModel (XView -> XViewModel), in the view's assembly,
        // unless RegisterForNavigation<TView, TViewModel> named one.
        internal Type ViewModelTypeFor(Type viewType)
        {
            if (_viewModels.TryGetValue(viewType, out var registered))
                return registered;
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }

        object Resolve(Type type, Dictionary<Type, object> overrides)
        {
            if (overrides != null && overrides.TryGetValue(type, out var given))
                return given;
            if (_factories.TryGetValue(type, out var factory))
                return factory(overrides);
            if (type.IsClass && !type.IsAbstract)
                return Create(type, overrides);
            throw new InvalidOperationException($"Nothing is registered for {type.FullName}.");
        }

        object Create(Type type, Dictionary<Type, object> overrides)
        {
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (!parameters.All(p => p.HasDefaultValue || CanResolve(p.ParameterType, overrides)))
                    continue;
                var arguments = parameters
                    .Select(p => CanResolve(p.ParameterType, overrides) ? Resolve(p.ParameterType, overrides) : p.DefaultValue)
                    .ToArray();
                try
                {
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            throw new InvalidOperationException($"No constructor of {type.FullName} can be satisfied by the container.");
        }

        bool CanResolve(Type type, Dictionary<Type, object> overrides)
            => (overrides != null && overrides.ContainsKey(type)) || _factories.ContainsKey(type) || IsBuildable(type);

        // Unregistered classes given as constructor parameters are built on demand, but not Forms elements (a
        // NavigationPage's root page is pushed by navigation, not injected) and not strings.
        static bool IsBuildable(Type type)
            => type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(BindableObject).IsAssignableFrom(type)
               && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructors().Length > 0;
    }
}
