/*
 * Shared serializer settings: null properties are left out of output, date-like strings stay
 * strings, and metadata properties get no special reading.
 */
using Newtonsoft.Json;

namespace DalriRa.Helpers
{
    public static class JsonConverterHelper
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            NullValueHandling = NullValueHandling.Ignore
        };
    }
}
