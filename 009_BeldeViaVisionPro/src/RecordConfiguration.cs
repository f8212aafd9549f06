/*
 * Captures per-tool settings from the direct sub-records of a VisionPro root record into three
 * dictionaries keyed by each record's Annotation, and later writes them back onto a matching
 * record tree. The dictionaries are private but marked for Json.NET, so an instance can be
 * serialized and restored through the private parameterless constructor. On apply, records are
 * matched by type and annotation; records without a saved entry are left untouched.
 */
using Cognex.VisionPro;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using BeldeVia.VisionPro.Records;

namespace BeldeVia.VisionPro
{
    public class RecordConfiguration
    {
        public RecordConfiguration(ICogRecord rootRecord)
        {
            if (rootRecord == null)
                throw new ArgumentException("rootRecord");

            BlueTools = new Dictionary<string,BlueToolRecordConfiguration>();
            RedTools = new Dictionary<string, RedToolRecordConfiguration>();
            GreenTools = new Dictionary<string, GreenToolRecordConfiguration>();

            // Only direct sub-records are scanned. If two records of the same type share an
            // annotation, the later one overwrites the earlier one.
            foreach (ICogRecord record in rootRecord.SubRecords)
            {
                if (record is BlueToolRecord)
                    BlueTools[record.Annotation] = new BlueToolRecordConfiguration((BlueToolRecord)record);

                if (record is RedToolRecord)
                    RedTools[record.Annotation] = new RedToolRecordConfiguration((RedToolRecord)record);

                if (record is GreenToolRecord)
                    GreenTools[record.Annotation] = new GreenToolRecordConfiguration((GreenToolRecord)record);
            }
        }

        /// <summary>
        /// Json.NET uses this constructor when deserializing. Each dictionary stays null unless the
        /// JSON contains it, which is why ApplyRecordConfiguration checks for null before each
        /// lookup.
        /// </summary>
        [JsonConstructor]
        private RecordConfiguration()
        {
        }

        [JsonProperty]
        private IDictionary<string, BlueToolRecordConfiguration> BlueTools { get; set; }

        [JsonProperty]
        private IDictionary<string, RedToolRecordConfiguration> RedTools { get; set; }

        [JsonProperty]
        private IDictionary<string, GreenToolRecordConfiguration> GreenTools { get; set; }

        public void ApplyRecordConfiguration(ICogRecord rootRecord)
        {
            // Each sub-record is tested against all three types independently. Unlike blue
            // configurations, red and green configurations also receive rootRecord.
            foreach (ICogRecord record in rootRecord.SubRecords)
            {
                BlueToolRecord blueTool;
                blueTool = record as BlueToolRecord;
                if (blueTool != null)
                {
                    BlueToolRecordConfiguration blueConfiguration;
                    // A blue tool whose annotation was not captured is skipped silently.
                    if (BlueTools != null && BlueTools.TryGetValue(record.Annotation, out blueConfiguration))
                        blueConfiguration.ApplyConfiguration(blueTool);
                }

                RedToolRecord redTool;
                redTool = record as RedToolRecord;
                if (redTool != null)
                {
                    RedToolRecordConfiguration redConfiguration;
                    if (RedTools != null && RedTools.TryGetValue(record.Annotation, out redConfiguration))
                        redConfiguration.ApplyConfiguration(redTool, rootRecord);
                }

                GreenToolRecord greenTool;
                greenTool = record as GreenToolRecord;
                if (greenTool != null)
                {
                    GreenToolRecordConfiguration greenConfiguration;
                    if (GreenTools != null && GreenTools.TryGetValue(record.Annotation, out greenConfiguration))
                        greenConfiguration.ApplyConfiguration(greenTool, rootRecord);
                }
            }
        }
    }
}
