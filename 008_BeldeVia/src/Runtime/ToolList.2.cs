/*
 * Concrete tool list for a stream. The generic base is given the stream and parent tool, and this
 * class supplies the library connection from the stream's workspace and a factory that turns each
 * tool element into a RedTool, BlueTool or GreenTool by its type attribute. The explicit interface
 * members forward to the base so the list can also be used as a list of ITool.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using BeldeVia.Local;

namespace BeldeVia.Runtime
{
    internal class ToolList : ToolList<Stream, Tool>, IToolList<ITool>
    {
        internal ToolList(Stream stream, Tool parent) : base(stream, parent)
        {
        }

        protected override ILibraryAccess LibraryAccess
        {
            get { return stream.Workspace.LibraryAccess; }
        }

        protected override Tool CreateTool(XmlElement node)
        {
            // The attribute is lowercased before Parse, so "Red" and "red" select the same case;
            // any value that maps to a ToolType not listed here throws InvalidArgumentException.
            switch (node.GetAttribute("type").ToLower().Parse())
            {
                case ToolType.Red:
                case ToolType.FrequencyRed:
                case ToolType.UnsupervisedRed:
                    return new RedTool(stream, parent, node);
                case ToolType.Blue:
                case ToolType.BlueHighDetail:
                    return new BlueTool(stream, parent, node);
                case ToolType.Green:
                case ToolType.GreenHighDetail:
                case ToolType.GreenPixelHighDetail:
                    return new GreenTool(stream, parent, node);
                default:
                    throw new InvalidArgumentException("unknown tool type");
            }
        }

        #region IToolList members

        IEnumerator<ITool> IEnumerable<ITool>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerable<ITool> IToolList<ITool>.Descendants
        {
            get { return Descendants; }
        }

        ITool INameList<ITool>.this[string name]
        {
            get { return this[name]; }
        }

        #endregion
    }
}
