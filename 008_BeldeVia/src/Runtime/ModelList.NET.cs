/*
 * Builds a fixed, read-only list of a tool's models for the runtime API. The constructor fetches
 * the tool's info XML once through the workspace's library access and wraps each model element as
 * a NodeModel or a plain Model. Lookups by name and the name list read only that snapshot, and
 * adding or removing models throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using BeldeVia.Local;

namespace BeldeVia.Runtime
{
    internal class ModelList : BeldeVia.ModelList
    {
        internal BlueTool tool;

        internal ModelList(BlueTool tool)
        {
            // Only Train and Runtime tools are accepted, and any other tool type throws before any
            // library call is made.
            if (tool.Type != ToolType.Train && tool.Type != ToolType.Runtime) throw new InvalidArgumentException(String.Format("cannot create a modelist with a tool {0}", tool.Type));

            this.tool = tool;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Control.GetToolInfo(this.tool.Stream.Workspace.Name, this.tool.Stream.Name, this.tool.Name));

            this.list = new List<IModel>();

            foreach (XmlElement e in doc.SelectNodes("tool_info/models/model").Cast<XmlElement>())
            {
                // An element whose type attribute is exactly "node" becomes a NodeModel; any other
                // value, or no attribute, yields a plain Model.
                this.list.Add((IModel)(e.GetAttribute("type") == "node" ? new NodeModel(this, e.GetAttribute("name")) : new Model(this, e.GetAttribute("name"))));
            }
        }

        internal override IBlueTool Tool { get { return this.tool; } }

        internal ILibraryAccess Control { get { return tool.Stream.Workspace.LibraryAccess; } }

        public override IModel Add(string name, ModelType type)
        {
            throw new NotSupportedException("not supported in runtime API");
        }

        public override void Remove(string name)
        {
            throw new NotSupportedException("not supported in runtime API");
        }

        public override ReadOnlyCollection<string> Names
        {
            get
            {
                string[] names = list.Select(s => s.Name).ToArray();
                return new ReadOnlyCollection<string>(names);
            }
        }

        public override IModel this[string name]
        {
            get
            {
                // Returns the first model with a matching name, and a name missing from the
                // snapshot throws InvalidArgumentException instead of returning null.
                IModel model = list.Where(m => m.Name == name).FirstOrDefault();
                if (model == null) throw new InvalidArgumentException("Model doesn't exist");

                return model;
            }
        }
    }
}
