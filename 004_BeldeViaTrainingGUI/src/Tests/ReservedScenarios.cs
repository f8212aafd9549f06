/*
 * Holds a named list of scenarios with a Guid identity, marked for Newtonsoft JSON serialization.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BeldeVia.Training.GUI.Tests
{
    public class ReservedScenarios
    {
        [JsonProperty]
        public List<Scenario> Scenarios { get; set; }

        [JsonProperty]
        public Guid ID { get; set; }

        [JsonProperty]
        public string Name { get; set; }   
        
        public ReservedScenarios()
        {
            Scenarios = new List<Scenario>();
            // Every newly constructed instance gets a fresh ID.
            ID = Guid.NewGuid();
        }
        public ReservedScenarios Clone()
        {
            // The clone shares the same Scenarios list instance, so adding or removing scenarios
            // through either object changes both.
            return new ReservedScenarios() { Scenarios = this.Scenarios, ID = this.ID, Name = this.Name };
        }
    }
}
