/*
 * Keeps one filter provider for each tool in a private dictionary. AddFilter inserts a provider or
 * replaces the existing one, RemoveFilter drops it, and GetFilter returns the current filter of
 * the registered provider, or null if the tool has none.
 */
using BeldeVia.Training;
using BeldeVia.Training.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeldeVia.Training.UI.ViewModels
{
    public class ToolDatabaseFilterService : IToolDatabaseFilterService
    {
        public Filter GetFilter(ITool tool)
        {
            // Looks up the key by scanning the pairs; when nothing matches, SingleOrDefault
            // returns the default pair, whose key and value are both null.
            var kvp = ToolDatabaseFilterProviders.SingleOrDefault(pair => pair.Key == tool);
            if (kvp.Equals(default(KeyValuePair<ITool, IToolDatabaseFilterProvider>)))
                return null;

            return kvp.Value.Filter;
        }

        public void AddFilter(ITool tool, IToolDatabaseFilterProvider viewKeyProvider)
        {
            // Adding the same tool twice replaces the earlier provider instead of throwing.
            if (ToolDatabaseFilterProviders.ContainsKey(tool))
                ToolDatabaseFilterProviders[tool] = viewKeyProvider;
            else
                ToolDatabaseFilterProviders.Add(tool, viewKeyProvider);
        }

        public void RemoveFilter(ITool tool)
        {
            ToolDatabaseFilterProviders.Remove(tool);
        }

        private Dictionary<ITool, IToolDatabaseFilterProvider> ToolDatabaseFilterProviders { get; } = new Dictionary<ITool, IToolDatabaseFilterProvider>();
    }
}
