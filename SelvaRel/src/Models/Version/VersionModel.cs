/*
 * Describes the configuration JSON for an app version: version numbers, domain, splash screen,
 * template values, header and application-bar menus, home layout, content pages, and forms with
 * their fields and choice values. Serialize.FromJson and ToJson convert it with Newtonsoft.Json
 * using Converter.Settings, which hold the same rules as the push model's copy. This namespace
 * declares its own Serialize and Converter, so code that imports both model namespaces must
 * qualify which one it calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SelvaRel.Models.Version
{
    public class VersionModel
    {
        /// <summary>
        /// Fields without a JsonProperty attribute, like status and version, may be missing from
        /// the JSON. In that case status stays null and version stays 0.
        /// </summary>
        public string status;

        public int version;

        /// <summary>
        /// With Required.Default this key may be absent or null, and the field then keeps its
        /// default of 0.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
        public int versionressources;

        /// <summary>
        /// Required.AllowNull means the key must appear in the JSON but may be null. A missing key
        /// makes FromJson throw a JsonSerializationException, and the same holds for each AllowNull
        /// member below.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public string domain;

        [JsonProperty(Required = Required.AllowNull)]
        public string splashscreen;

        [JsonProperty(Required = Required.AllowNull)]
        public Template template;

        [JsonProperty(Required = Required.AllowNull)]
        public HeaderMenu headermenu;

        /// <summary>
        /// Outer list of inner lists of menu elements, so an empty inner list is kept as an entry
        /// of its own.
        /// </summary>
        [JsonProperty(Required = Required.AllowNull)]
        public List<List<MenuElement>> home;

        [JsonProperty(Required = Required.AllowNull)]
        public List<MenuElement> applicationbar;

        [JsonProperty(Required = Required.AllowNull)]
        public List<Pages> pages;

        [JsonProperty(Required = Required.AllowNull)]
        public List<Form> forms;

        public class Template
        {
            public string headerBackground;
            public string menuBackground;
            public string menuText;//menu
            public string menuTextBackground;//menu
            public string menuLine;
            public string menuTextPressed;//menu
            public string menuTextBackgroundPressed;//menu
            public string menuHtml;
            public string pageBackground;
            public string pageLoaderColor;
            public string pageText;
            public string pageBanner;
            public string pageBackgroundImage;
        }

        public class Icone
        {
            public string page_id;
            public string type;
            public string image;
            public string imagePressed;
            public string content;
        }

        public class HeaderMenu
        {
            public string image;
            public List<Icone> icones;
            public string image_applicationbar_header;
        }

        public class MenuElement
        {
            public string page_id;
            public string title;
            public string image;
            public string imagePressed;
            public string margin;
        }

        public class Pages
        {
            public string page_id;
            public string type;
            public string content;
            public string url;
            public string backgroundColor;
            public string backgroundImage;
            public string headerImage;
            public string headerImageHeight;
            /// <summary>
            /// Read from a JSON array of strings, and left null when the key is absent.
            /// </summary>
            public List<String> gallery;
        }

        public class Form
        {
            public int form_id;
            public string type;
            public string title;
            public string description;
            public string buttonTitle;
            public string validationText;
            public List<Field> fields;
        }

        public class Field
        {
            public int id;
            public int form_id;
            public string type;
            public string name;
            public string title;
            public bool required;
            public int position;
            /// <summary>
            /// These integers default to 0 when their key is absent, so a limit of 0 cannot be told
            /// apart from a missing one.
            /// </summary>
            public int size_min;
            public int size_max;
            /// <summary>
            /// Kept as raw strings, since DateParseHandling.None applies no date conversion while
            /// reading.
            /// </summary>
            public string date_min;
            public string date_max;
            public string hour_max;
            public string hour_min;
            public List<Value> values;
        }

        public class Value
        {
            public int id;
            public int form_field_id;
            public string name;
            public string value;
            public int position;
            public string group;
        }
    }

    public static class Serialize
    {
        /// <summary>
        /// Throws on malformed JSON or a missing AllowNull key. A null json argument makes
        /// JsonConvert throw ArgumentNullException.
        /// </summary>
        public static VersionModel FromJson(string json) => JsonConvert.DeserializeObject<VersionModel>(json, Converter.Settings);
        
        /// <summary>
        /// Under the default NullValueHandling, null members are written as explicit nulls, so the
        /// output still carries every AllowNull key.
        /// </summary>
        public static string ToJson(this VersionModel self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }

    internal static class Converter
    {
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
