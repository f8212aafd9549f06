using System;
using System.Collections.Generic;

namespace BeldeVia.Extensions
{
    public static class LinqExtensions
    {
        /// <summary>
        /// Applies the given action (function) passed to it as a parameter to all objects given.
        /// </summary>
        /// <typeparam name="T">Type of IEnumerable</typeparam>
        /// <param name="source">IEnumerable on which a given function has to be applied</param>
        /// <param name="action">Function to be applied</param>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // Null arguments are checked before the loop, so an error is raised before any element
            // is visited.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
