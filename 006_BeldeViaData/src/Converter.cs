/*
 * Converts string-keyed dictionaries and string or float lists to and from JSON by routing them
 * through generated protobuf messages. Each parse method reads JSON with a message's parser, and
 * the matching ToJson overload fills a new message of the same type and formats it with the
 * default JsonFormatter. Dictionaries of doubles are held as floats in the message, so their
 * values lose precision on a round trip.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Google.Protobuf;

namespace BeldeVia.Data
{
    public static class Converter
    {
        public static IReadOnlyDictionary<string, double> ToReadOnlyDictionaryStringDouble(this string json)
        {
            // Float values are widened back to double, so 0.1 written by ToJson returns as about
            // 0.100000001.
            return new ReadOnlyDictionary<string, double>(Proto.map_string_float.Parser.ParseJson(json).Map.ToDictionary(t => t.Key, t => (double)t.Value));
        }

        public static IReadOnlyDictionary<string, string> ToReadOnlyDictionaryStringString(this string json)
        {
            return new ReadOnlyDictionary<string, string> (Proto.map_string_string.Parser.ParseJson(json).Map);
        }

        public static string ToJson(this IReadOnlyDictionary<string, double> dictionary)
        {
            var proto = new Proto.map_string_float ();

            foreach (var d in dictionary)
            {
                // Narrowing to float drops precision past about seven significant digits; keys are
                // unique because the source is a dictionary.
                proto.Map.Add(d.Key, (float)d.Value);
            }

            return JsonFormatter.Default.Format(proto);
        }

        public static string ToJson(this IReadOnlyDictionary<string, string> dictionary)
        {
            var proto = new Proto.map_string_string();

            foreach (var d in dictionary)
            {
                proto.Map.Add(d.Key, d.Value);
            }

            return JsonFormatter.Default.Format(proto);
        }

        public static IReadOnlyCollection<string> ToReadOnlyCollectionString(this string json)
        {
            return new ReadOnlyCollection<string>(Proto.list_string.Parser.ParseJson(json).List);
        }

        public static IReadOnlyCollection<float> ToReadOnlyCollectionFloat(this string json)
        {
            return new ReadOnlyCollection<float>(Proto.list_float.Parser.ParseJson(json).List);
        }

        public static string ToJson(this IReadOnlyCollection<string> list)
        {
            var proto = new Proto.list_string();

            foreach (var s in list)
            {
                proto.List.Add(s);
            }

            return JsonFormatter.Default.Format(proto);
        }

        public static string ToJson(this IReadOnlyCollection<float> list)
        {
            var proto = new Proto.list_float();

            foreach (var s in list)
            {
                // Float lists need no conversion, so they round-trip without loss.
                proto.List.Add(s);
            }

            return JsonFormatter.Default.Format(proto);
        }
    }
}
