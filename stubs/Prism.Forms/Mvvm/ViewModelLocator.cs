// Stand-in of Prism.Forms, written for this app's headless host: the AutowireViewModel attached property.
// The view model is built by the container, with an INavigationService bound to the view it is set on.
using System;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if ((bool)newValue)
                    Autowire(bindable, true);
            });

        public static bool GetAutowireViewModel(BindableObject bindable) => (bool)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool value) => bindable.SetValue(AutowireViewModelProperty, value);

        // Pages that do not set the property get their view model by convention when one exists, unless they
        // have a binding context of their own (other than the one inherited from their parent).
        internal static void AutowireIfUnset(BindableObject view, object inherited)
        {
            if (!view.IsSet(AutowireViewModelProperty) && ReferenceEquals(view.BindingContext, inherited))
                Autowire(view, false);
        }

        static void Autowire(BindableObject view, bool required)
        {
            var container = PrismContainer.Current ?? new PrismContainer();
            var viewModelType = container.ViewModelTypeFor(view.GetType());
            if (viewModelType == null)
            {
                if (required)
                    throw new InvalidOperationException($"No view model found for {view.GetType().FullName}.");
                return;
            }
            var navigation = new PageNavigationService(container, view as Element);
            view.BindingContext = container.Resolve(viewModelType, (typeof(INavigationService), navigation));
        }
    }
}
