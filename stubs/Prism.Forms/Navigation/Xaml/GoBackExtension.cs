// Stand-in of Prism.Forms, written for this app's headless host: the {prismNav:GoBack} markup extension, a command
// that goes back from the page holding the element it is set on.
using System;
using System.Windows.Input;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Prism.Navigation.Xaml
{
    public class GoBackExtension : IMarkupExtension<ICommand>
    {
        public ICommand ProvideValue(IServiceProvider serviceProvider)
        {
            var target = (serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget)?.TargetObject as Element;
            return new GoBackCommand(target);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

        sealed class GoBackCommand : ICommand
        {
            readonly Element _target;

            public GoBackCommand(Element target) => _target = target;

            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter) => true;

            // The page is looked up when the command runs, by walking the element's parents.
            public async void Execute(object parameter)
                => await new PageNavigationService(PrismContainer.Current ?? new PrismContainer(), _target).GoBackAsync();
        }
    }
}
