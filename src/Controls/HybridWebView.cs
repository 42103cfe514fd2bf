/*
 * Bindable properties hold the page address as a string and the handling command. Both can be
 * bound from XAML. InvokeAction is the single path that hands script data to the command.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace DalriRa.Controls
{
    /// <summary>
    /// A web view whose page script can call back into the app: the platform renderer passes the
    /// script's call to InvokeAction, which runs RegisterActionCommand.
    /// </summary>
    public class HybridWebView : View
    {
        /// <summary>
        /// Typed as string rather than System.Uri, with a null default; nothing here checks that it
        /// is a well-formed address.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            propertyName: nameof(Uri),
            returnType: typeof(string),
            declaringType: typeof(HybridWebView),
            defaultValue: default(string));

        public static readonly BindableProperty RegisterActionCommandProperty = BindableProperty.Create(
            propertyName: nameof(RegisterActionCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(HybridWebView),
            defaultValue: default(ICommand));

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public ICommand RegisterActionCommand
        {
            get => (ICommand)GetValue(RegisterActionCommandProperty);
            set => SetValue(RegisterActionCommandProperty, value);
        }

        /// <summary>
        /// Data is dropped without error when no command is bound or CanExecute returns false;
        /// CanExecute sees the same string that Execute then receives.
        /// </summary>
        public void InvokeAction(string data)
        {
            if (RegisterActionCommand?.CanExecute(data) == true)
            {
                RegisterActionCommand.Execute(data);
            }
        }
    }
}
