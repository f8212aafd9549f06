/*
 * Checks that the Data string extensions turn dictionaries and lists into JSON and back without
 * loss, and that they read JSON shaped like the engine's. Dictionaries are wrapped in a "map"
 * object and lists in a "list" object.
 */
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Data;
using Xunit;

namespace BeldeVia.Data.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void DictionariesRoundTripThroughTheEnginesJsonForm()
        {
            var weights = new Dictionary<string, double> { ["scratch"] = 0.5, ["dent"] = 2 };
            // The cast selects the IReadOnlyDictionary overload of ToJson.
            string json = ((IReadOnlyDictionary<string, double>)weights).ToJson();
            Assert.StartsWith("{ \"map\": {", json);
            Assert.Equal(weights, json.ToReadOnlyDictionaryStringDouble().ToDictionary(p => p.Key, p => p.Value));

            var colors = new Dictionary<string, string> { ["scratch"] = "#FF0000" };
            Assert.Equal(colors, ((IReadOnlyDictionary<string, string>)colors).ToJson().ToReadOnlyDictionaryStringString());
        }

        [Fact]
        public void ListsRoundTripAndEngineJsonIsRead()
        {
            IReadOnlyCollection<string> tags = new List<string> { "good", "bad" };
            Assert.Equal(tags, tags.ToJson().ToReadOnlyCollectionString());
            // Integer literals such as -2 in the JSON are read as floats.
            Assert.Equal(new[] { 1.5f, -2f }, "{\"list\":[1.5,-2]}".ToReadOnlyCollectionFloat());
        }
    }
}
