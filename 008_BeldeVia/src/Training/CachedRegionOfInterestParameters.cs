/*
 * Reads and writes one tool's roi parameters through ILibraryAccess, holding the listing in a
 * cached XmlDocument. The cache loader fetches the listing for the tool's roi path, then narrows
 * the document to the roi group for that workspace, stream and tool, so the indexer can walk names
 * from that root. Writes go to the library by full path and raise change notifications. Invalidate
 * also marks the workspace modified.
 */
using System.Linq;
using System.Xml;

namespace BeldeVia.Training
{
    internal class CachedRegionOfInterestParameters : Parameters
    {
        /// <summary>
        /// Kept so BasePath and Invalidate read the stream and workspace at the time of each call.
        /// </summary>
        private Tool tool;

        internal CachedRegionOfInterestParameters(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, new SingleValueCache<XmlDocument>(()=> { 
            var d = new XmlDocument();
            // The requested path, workspaces/<workspace>/streams/<stream>/tools/<tool>/roi,
            // matches the prefix BasePath builds for writes.
            d.LoadXml(libraryAccess.ListParameters("workspaces/" + tool.Stream.Workspace.UniqueName + "/" + 
                        "streams/" + tool.Stream.Name + "/" +
                        "tools/" + tool.Name + "/" +
                        "roi", -1));

            // Reloading with only the roi group's outer XML makes that group the DocumentElement.
            // The workspace name is quoted by Extension.XPathLiteral, while stream and tool names
            // are placed between single quotes as they are.
            d.LoadXml(d.SelectSingleNode("/parameters/group[@name='workspaces']/workspace[@name=" + Extension.XPathLiteral(tool.Stream.Workspace.UniqueName) + "]/group[@name='streams']/stream[@name='" + tool.Stream.Name + "']/group[@name='tools']/tool[@name='" + tool.Name + "']/group[@name='roi']").OuterXml);
            return d;
        }, libraryAccess.UseCaching))
        {
            this.tool = tool;
        }

        public override string this[string name]
        {
            get
            {
                XmlElement node = List.DocumentElement;
                // Each slash-separated segment picks the child whose name attribute equals it, so
                // "a/b" goes to child a and then its child b. The value child's text is then
                // returned, and any missing step leaves node null and ends in the unknown-name
                // exception.
                foreach (string segment in name.Split('/'))
                {
                    node = node?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("name") == segment);
                }
                node = node?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.LocalName == "value");
                if (node == null) { throw new InvalidArgumentException("Unknown parameter name: " + name); }
                return node.InnerText;
            }
            set
            {
                // The cached XML is not updated here; raising List changed tells listeners the
                // listing is out of date.
                LibraryAccess.SetParameter(BasePath + name, value);
                SignalChanged(name);
                RaisePropertyChanged("List");
            }
        }

        protected override string BasePath
        {
            get { return "workspaces/" + tool.Stream.Workspace.UniqueName + "/" + "streams/" + tool.Stream.Name + "/" + "tools/" + tool.Name + "/" + "roi/"; }
        }
        internal override void Invalidate()
        {
            base.Invalidate();
            // Beyond the base reset, invalidating marks the owning workspace modified.
            tool.Stream.Workspace.SignalModified();
        }
    }
}
