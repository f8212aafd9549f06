// Stand-in for AvalonEdit's highlighting registry (not served): own code written from this repo's callers.
using System;
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
        string Name { get; }
    }

    /// <summary>Registry of highlighting definitions by name (case-insensitive).</summary>
    public class HighlightingManager
    {
        private readonly Dictionary<string, IHighlightingDefinition> definitions = new Dictionary<string, IHighlightingDefinition>(StringComparer.OrdinalIgnoreCase);

        private HighlightingManager()
        {
            definitions["C#"] = new Definition("C#");
        }

        public static HighlightingManager Instance { get; } = new HighlightingManager();

        /// <summary>The definition of that name, or null when there is none.</summary>
        public IHighlightingDefinition GetDefinition(string name) => name != null && definitions.TryGetValue(name, out var d) ? d : null;

        private class Definition : IHighlightingDefinition
        {
            public Definition(string name) => Name = name;

            public string Name { get; }
        }
    }
}
