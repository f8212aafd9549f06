/*
 * Base for list items that carry a position, renumbered by the owning list on removal.
 */
using System;

namespace BeldeVia
{
    internal class ModelItem
    {
        public int Index { get; internal set; }
    }
}
