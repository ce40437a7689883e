/*
 * Converts nullable DateTime values to and from JSON strings for System.Text.Json. Read parses
 * with DateTime.TryParse. Write stamps the configured DateTimeKind.
 */
using Newtonsoft.Json;
using System;

namespace ZentaRio.HaLiveDataSrv.Utils
{
    internal class CHaDateTimeConverter : System.Text.Json.Serialization.JsonConverter<DateTime?>
    {
        public DateTimeKind DateTimeKind { get; set; }
        /// <summary>
        /// A JSON null or unparseable text makes TryParse fail, so this yields null rather than
        /// throwing. DateTimeKind is not applied here.
        /// </summary>
        public override DateTime? Read(ref System.Text.Json.Utf8JsonReader reader, Type typeToConvert, System.Text.Json.JsonSerializerOptions options)
        {
            if (DateTime.TryParse(reader.GetString(), out DateTime dateTime))
            { 
                return dateTime; 
            }
            return null;
        }

        /// <summary>
        /// SpecifyKind relabels the kind without shifting the clock value.
        /// </summary>
        public override void Write(System.Text.Json.Utf8JsonWriter writer, DateTime? value, System.Text.Json.JsonSerializerOptions options)
        {
            if (value.HasValue)
            {
                writer.WriteStringValue(DateTime.SpecifyKind(value.Value, DateTimeKind));
            }
            else
            {
                writer.WriteNullValue();
            }
        }
    }
}
