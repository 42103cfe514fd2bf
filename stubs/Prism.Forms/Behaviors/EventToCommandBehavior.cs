// Stand-in of Prism.Forms, written for this app's headless host: Prism.Behaviors.EventToCommandBehavior, which runs
// a command when the attached element raises the named event.
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior),
            propertyChanged: (bindable, oldValue, newValue) => ((EventToCommandBehavior)bindable).Rehook());

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        public static readonly BindableProperty EventArgsParameterPathProperty = BindableProperty.Create(nameof(EventArgsParameterPath), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty EventArgsConverterProperty = BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        VisualElement _element;
        EventInfo _event;
        Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public string EventArgsParameterPath
        {
            get => (string)GetValue(EventArgsParameterPathProperty);
            set => SetValue(EventArgsParameterPathProperty, value);
        }

        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            _element = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnElementBindingContextChanged;
            Rehook();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            Unhook();
            bindable.BindingContextChanged -= OnElementBindingContextChanged;
            _element = null;
            base.OnDetachingFrom(bindable);
        }

        void OnElementBindingContextChanged(object sender, EventArgs e) => BindingContext = _element?.BindingContext;

        void Rehook()
        {
            Unhook();
            if (_element == null || string.IsNullOrEmpty(EventName))
                return;
            _event = _element.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{_element.GetType().Name} has no event {EventName}.");
            var parameters = _event.EventHandlerType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Expression args = parameters.Length == 0
                ? (Expression)Expression.Constant(null)
                : Expression.Convert(parameters[parameters.Length - 1], typeof(object));
            var raise = Expression.Call(Expression.Constant(this), GetType().GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic), args);
            _handler = Expression.Lambda(_event.EventHandlerType, raise, parameters).Compile();
            _event.AddEventHandler(_element, _handler);
        }

        void Unhook()
        {
            if (_event != null && _element != null)
                _event.RemoveEventHandler(_element, _handler);
            _event = null;
            _handler = null;
        }

        void OnEvent(object eventArgs)
        {
            var command = Command;
            if (command == null)
                return;
            // If the path yields null, this stub passes null to the command. Prism instead goes on
            // to EventArgsConverter and then the event args. The converter also gets no parameter
            // here, since this stub has no EventArgsConverterParameter.
            object parameter;
            if (CommandParameter != null)
                parameter = CommandParameter;
            else if (!string.IsNullOrEmpty(EventArgsParameterPath))
                parameter = ValueAtPath(eventArgs, EventArgsParameterPath);
            else if (EventArgsConverter != null)
                parameter = EventArgsConverter.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentUICulture);
            else
                parameter = eventArgs;
            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }

        static object ValueAtPath(object value, string path)
        {
            foreach (var name in path.Split('.'))
            {
                if (value == null)
                    return null;
                var property = value.GetType().GetRuntimeProperty(name)
                    ?? throw new ArgumentException($"{value.GetType().Name} has no property {name}.");
                value = property.GetValue(value);
            }
            return value;
        }
    }
}
