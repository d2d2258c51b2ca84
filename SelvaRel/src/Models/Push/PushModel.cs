/*
 * Maps a JSON reply holding status and error text to PushModel and back with Newtonsoft.Json,
 * using the shared Converter.Settings for both directions.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SelvaRel.Models.Push
{
    public class PushModel
    {
        public string status;
        public string error;
    }

    public static class Serialize
    {
        public static PushModel FromJson(string json) => JsonConvert.DeserializeObject<PushModel>(json, Converter.Settings);

        public static string ToJson(this PushModel self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }

    internal static class Converter
    {
        /// <summary>
        /// Metadata keys such as $type are read as ordinary properties, and date-like strings are
        /// not converted to DateTime while reading.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
            },
        };
    }
}
