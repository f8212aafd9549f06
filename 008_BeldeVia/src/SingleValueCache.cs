using System;

namespace BeldeVia
{
    /// <summary>
    /// Cache an object when only 1 value will be cached.
    /// </summary>
    /// <typeparam name="VALUE">Type of the cached object</typeparam>
    public class SingleValueCache<VALUE> : Cache<string, VALUE>
    {
        #region constructor
        /// <summary>
        /// The key is ignored, so every request shares the single entry under the empty-string key.
        /// </summary>
        public SingleValueCache(Func<VALUE> fct, bool enable, TimeSpan? timeout = null) : base((x) => fct(), enable, timeout) { }
        #endregion
        #region methods
        public VALUE GetValue()
        {
            return base.GetValue("");
        }
        #endregion
    }
}
