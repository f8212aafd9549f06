using System.Collections.Generic;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// A class used with the MVVM framework to save the value property of a fields in the UI class
    /// </summary>
    public class ToolParameterCache
    {
        /// <summary>
        /// Type and object id of the tool whose values are held; a mismatch makes the view discard
        /// the map.
        /// </summary>
        public ToolType ToolType;
        /// <summary>
        /// Keys and values are untyped; their meaning is up to the view model that fills the map.
        /// </summary>
        public Dictionary<object, object> ParameterMap = new Dictionary<object, object>();
        /// <summary>
        /// Starts empty, so a new entry never matches a real tool until its id is stored.
        /// </summary>
        public System.Guid ObjectId = System.Guid.Empty;
    }

    /// <summary>
    /// Maps from toolUuid -> cache
    /// </summary>
    public class ToolParameterCacheMap
    {
        public Dictionary<System.Guid, ToolParameterCache> Map = new Dictionary<System.Guid, ToolParameterCache>();
    }

    /// <summary>
    /// Maps from stream objId -> tool cache map
    /// </summary>
    public class StreamParameterCacheMap
    {
        public Dictionary<System.Guid, ToolParameterCacheMap> Map = new Dictionary<System.Guid, ToolParameterCacheMap>();
    }
}
