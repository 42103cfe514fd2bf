/*
 * Validation rule that fails for null, for non-string values (the cast gives null) and for strings
 * that are empty or only whitespace.
 */
namespace DalriRa.Validation
{
    using Plugin.ValidationRules.Interfaces;

    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value is null)
            {
                return false;
            }

            return !string.IsNullOrWhiteSpace(value as string);
        }
    }
}
