using System.Collections;

namespace DalriRa.Converters
{
    /// <summary>
    /// Like NullOrEmptyBooleanConverter, for a list: Empty when it has no items.
    /// </summary>
    public class NotDataSourceConverter : NullOrEmptyBooleanConverter
    {
        protected override bool IsEmpty(object value) => value is IEnumerable items && !items.GetEnumerator().MoveNext();
    }
}
