/*
 * Builds a horizontal row of minus button, label and plus button, and both buttons go through
 * Step. Step computes the next value and drops it if it leaves Minimum..Maximum. Otherwise it
 * stores the value in Value and then runs the matching command with its parameter. Value binds
 * two-way by default, so a bound view-model property follows each step, and its change callback
 * keeps the middle label's text current.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace DalriRa.Controls
{
    /// <summary>
    /// A quantity stepper: minus and plus move Value one step within Minimum..Maximum, then run
    /// their command.
    /// </summary>
    public class NumericUpDown : StackLayout
    {
        /// <summary>
        /// The label is refreshed only from this callback, which also fires for values set by a
        /// binding.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            propertyName: nameof(Value),
            returnType: typeof(int),
            declaringType: typeof(NumericUpDown),
            defaultValue: 0,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((NumericUpDown)bindable)._valueLabel.Text = newValue.ToString());

        /// <summary>
        /// Minimum and Maximum only limit the buttons. Changing them does not clamp a Value already
        /// outside the range, nor a value set through binding.
        /// </summary>
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(
            propertyName: nameof(Minimum),
            returnType: typeof(int),
            declaringType: typeof(NumericUpDown),
            defaultValue: 0);

        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(
            propertyName: nameof(Maximum),
            returnType: typeof(int),
            declaringType: typeof(NumericUpDown),
            defaultValue: 100);

        /// <summary>
        /// Both commands are optional, and a null command just leaves the step to change Value.
        /// </summary>
        public static readonly BindableProperty MinusTappedCommandProperty = BindableProperty.Create(
            propertyName: nameof(MinusTappedCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(NumericUpDown));

        public static readonly BindableProperty MinusTappedCommandParameterProperty = BindableProperty.Create(
            propertyName: nameof(MinusTappedCommandParameter),
            returnType: typeof(object),
            declaringType: typeof(NumericUpDown));

        public static readonly BindableProperty PlusTappedCommandProperty = BindableProperty.Create(
            propertyName: nameof(PlusTappedCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(NumericUpDown));

        public static readonly BindableProperty PlusTappedCommandParameterProperty = BindableProperty.Create(
            propertyName: nameof(PlusTappedCommandParameter),
            returnType: typeof(object),
            declaringType: typeof(NumericUpDown));

        private readonly Label _valueLabel;

        public NumericUpDown()
        {
            Orientation = StackOrientation.Horizontal;
            // The button texts are fixed, and the buttons act only through the Clicked handlers
            // below.
            var minusButton = new Button { Text = "-", WidthRequest = 40 };
            minusButton.Clicked += (sender, e) => Step(-1, MinusTappedCommand, MinusTappedCommandParameter);
            var plusButton = new Button { Text = "+", WidthRequest = 40 };
            plusButton.Clicked += (sender, e) => Step(1, PlusTappedCommand, PlusTappedCommandParameter);
            // The change callback does not run for the default 0, so the label's first text is
            // taken from Value here.
            _valueLabel = new Label
            {
                Text = Value.ToString(),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Children.Add(minusButton);
            Children.Add(_valueLabel);
            Children.Add(plusButton);
        }

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int Minimum
        {
            get => (int)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public int Maximum
        {
            get => (int)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public ICommand MinusTappedCommand
        {
            get => (ICommand)GetValue(MinusTappedCommandProperty);
            set => SetValue(MinusTappedCommandProperty, value);
        }

        public object MinusTappedCommandParameter
        {
            get => GetValue(MinusTappedCommandParameterProperty);
            set => SetValue(MinusTappedCommandParameterProperty, value);
        }

        public ICommand PlusTappedCommand
        {
            get => (ICommand)GetValue(PlusTappedCommandProperty);
            set => SetValue(PlusTappedCommandProperty, value);
        }

        public object PlusTappedCommandParameter
        {
            get => GetValue(PlusTappedCommandParameterProperty);
            set => SetValue(PlusTappedCommandParameterProperty, value);
        }

        private void Step(int step, ICommand command, object parameter)
        {
            var value = Value + step;
            // Example with the defaults 0..100: at Value 0, minus gives -1, which is below
            // Minimum, so nothing changes and no command runs. At 100, plus likewise does nothing.
            if (value < Minimum || value > Maximum)
            {
                return;
            }

            // Value is set before the command runs, so with a two-way binding the command sees the
            // new quantity. A command whose CanExecute is false still leaves the new value in
            // place.
            Value = value;
            if (command?.CanExecute(parameter) == true)
            {
                command.Execute(parameter);
            }
        }
    }
}
