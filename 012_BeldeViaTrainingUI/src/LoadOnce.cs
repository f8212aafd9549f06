using System;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// A value computed on first use and then kept; stands for the value wherever one is expected.
    /// </summary>
    public class LoadOnce<T>
    {
        private readonly Lazy<T> value;

        public LoadOnce(Func<T> load)
        {
            value = new Lazy<T>(load);
        }

        public T Value => value.Value;

        public static implicit operator T(LoadOnce<T> loadOnce) => loadOnce.Value;
    }
}
