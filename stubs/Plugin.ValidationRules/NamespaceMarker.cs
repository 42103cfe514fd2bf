// Stand-in of Plugin.ValidationRules written for this app's headless host.
// The app imports Plugin.ValidationRules but uses none of its types; this keeps the namespace.
namespace Plugin.ValidationRules
{
    internal static class NamespaceMarker
    {
    }
}
