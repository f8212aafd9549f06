/*
 * Pairs a step with its parameter and a busy flag, for JSON serialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BeldeVia.Training.GUI.Tests.Interface;
using BeldeVia.Training.GUI.Tests.Model;

namespace BeldeVia.Training.GUI.Tests
{
    public class Scenario
    {
        public Scenario()
        {
        }

        [JsonProperty]
        public bool IsBusy { get; set; }

        /// <summary>
        /// Written as the enum member's name rather than its number, so renaming a member breaks
        /// reading saved JSON.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Step Step { get; set; }

        [JsonProperty]
        public StepParam Parameter { get; set; }
    }
}
