namespace DalriRa.Converters
{
    /// <summary>
    /// Like NullOrEmptyBooleanConverter, for any object: Null when there is none.
    /// </summary>
    public class NullObjectConverter : NullOrEmptyBooleanConverter
    {
    }
}
