/*
 * Supplies fixed string keys for cache entries through read-only static properties.
 */
namespace DalriRa.Services.Cache
{
    public static class CacheKey 
    {
        public static string Account => "accounts";
        public static string Filter => "filter";
    }
}
