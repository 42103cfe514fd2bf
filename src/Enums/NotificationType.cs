/*
 * Notification kinds. App matches additional-data keys to these names, and a notification with no
 * matching key keeps Product, the zero value.
 */
namespace DalriRa.Enums
{
    public enum NotificationType
    {
        Product,
        Category,
        Coupon
    }
}
