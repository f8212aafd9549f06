/*
 * Binds the generic tool list to Stream and Tool. It chooses the concrete tool class for each
 * stored ToolModel by its type string and exposes the list, its descendants and name lookup
 * through the ITool interfaces. It also holds a selected tool id.
 */
using System;
using System.Collections.Generic;
using BeldeVia;
using BeldeVia.Data;
using BeldeVia.Local;

namespace BeldeVia.Runtime
{
    internal class ToolList : ToolList<Stream, Tool>, IToolList<ITool>
    {
        /// <summary>
        /// Backing field for SelectedToolId; it starts as Guid.Empty and is only stored, never
        /// checked against the list.
        /// </summary>
        private Guid _selectedToolId;

        internal ToolList(Stream stream, Tool parent) : base(stream, parent)
        {
        }

        protected override BeldeVia.ILibraryAccess LibraryAccess
        {
            get { return stream.Workspace.LibraryAccess; }
        }

        protected override Tool CreateTool(ToolModel tool)
        {
            // The type string is lowercased before parsing, and each listed type maps to one of
            // three classes. For example, RedHighDetailQuick and AnomalyDetection both become a
            // RedTool. Any other parsed type throws.
            switch (ToolTypeExt.Parse(tool.Type.ToLower()))
            {
                case ToolType.RedLegacy:
                case ToolType.RedStandard:
                case ToolType.AnomalyDetection:
                case ToolType.RedProductVariant:
                case ToolType.RedHighDetailQuick:
                    return new RedTool(stream, parent, tool);
                case ToolType.Blue:
                case ToolType.BlueRead:
                    return new BlueTool(stream, parent, tool);
                case ToolType.GreenStandard:
                case ToolType.GreenLegacy:
                case ToolType.GreenProductVariant:
                case ToolType.GreenHighDetailQuick:
                    return new GreenTool(stream, parent, tool);
                default:
                    throw new InvalidArgumentException("unknown tool type");
            }
        }

        IEnumerator<ITool> IEnumerable<ITool>.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        IEnumerable<ITool> IToolList<ITool>.Descendants
        {
            get { return Descendants; }
        }

        ITool INameList<ITool>.this[string name]
        {
            get { return this[name]; }
        }

        public Guid SelectedToolId
        {
            get { return _selectedToolId; }
            set { _selectedToolId = value; }
        }
    }
}
