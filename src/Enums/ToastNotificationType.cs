/*
 * Two toast kinds, with Info as the zero default.
 */
namespace DalriRa.Enums
{
    public enum ToastNotificationType
    {
        Info,
        Success
    }
}
