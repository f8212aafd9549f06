/*
 * Holds the serializable data for queued test scenarios: a Scenario pairs a Step with a StepParam
 * and a busy flag, and ReservedScenarios keeps Scenario items in first-in, first-out order under
 * an ID and a name.
 */
using AutomaticTest.Interface;
using AutomaticTest.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace AutomaticTest.Core
{
    public class TimeMessage
    {
        public double Time { get; set; }
    }

    public class Scenario
    {
        public Scenario()
        {

        }
        /// <summary>
        /// StringEnumConverter writes Step as its member name, not its number, so renaming a Step
        /// member stops saved scenarios from reading back.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Step Step { get; set; }

        [JsonProperty]
        public StepParam Parameter { get; set; }

        [JsonProperty]
        public bool IsBusy { get; set; }

        
    }

    public class ReservedScenarios
    {
        [JsonProperty]
        public Queue<Scenario> Scenarios { get; set; }

        [JsonProperty]
        public Guid ID { get; set; }

        [JsonProperty]
        public String Name { get; set; }

        public ReservedScenarios()
        {
            Scenarios = new Queue<Scenario>();
            // Each new set gets a fresh Guid.
            ID = Guid.NewGuid();
        }
        
        /// <summary>
        /// Shallow copy: the clone keeps the same ID and the same Queue instance, so dequeuing from
        /// either one empties both.
        /// </summary>
        public ReservedScenarios Clone()
        {
            return new ReservedScenarios()
            {
                Scenarios=Scenarios,
                ID=ID,
                Name=Name
            };
        }
    }

   
}
