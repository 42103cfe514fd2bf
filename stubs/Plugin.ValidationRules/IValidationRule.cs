// Stand-in of Plugin.ValidationRules written for this app's headless host.
namespace Plugin.ValidationRules.Interfaces
{
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }
}
