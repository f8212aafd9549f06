/*
 * Parameters of one stream, read from a cached XML listing of the workspace's streams and written
 * back one name at a time through the library. A selector passed to the base narrows that listing
 * to this stream's parameters element, and the indexer looks names up in it. The indexer setter
 * marks the stream modified. Description and Invalidate mark both the stream and the workspace
 * modified.
 */
using System.Linq;
using System.Xml;

namespace BeldeVia.Training
{
    internal class StreamParameters : Parameters, IStreamParameters
    {
        protected Stream stream;

        /// <summary>
        /// The cache loads the whole stream listing for the workspace, and caching is on only when
        /// UseCaching is set. The second lambda copies the parameters element of the stream whose
        /// id equals stream.Name into a new document.
        /// </summary>
        internal StreamParameters(Stream stream) : base(stream.Workspace.LibraryAccess, new SingleValueCache<XmlDocument>(() => { var x = new XmlDocument(); x.LoadXml(stream.Workspace.LibraryAccess.ListStreams(stream.Workspace.UniqueName)); return x; }, stream.Workspace.LibraryAccess.UseCaching), d =>
        {
            var nd = new XmlDocument();
            nd.LoadXml(d.SelectSingleNode("/streams/stream[@id='" + stream.Name + "']/parameters").OuterXml);
            return nd;
        })
        {
            this.stream = stream;
        }
        internal override void Invalidate()
        {
            base.Invalidate();
            stream.SignalModified();
            stream.Workspace.SignalModified();
        }
        protected override string BasePath
        {
            get { return "workspaces/" + stream.Workspace.UniqueName + "/" + "streams/" + stream.Name + "/"; }
        }
            
        public override string this[string name]
        {
            get
            {
                XmlElement node = List.DocumentElement;
                // Names are not split on slashes, so only a direct child whose name attribute
                // equals the whole name matches. The text of its value child is then returned.
                node = node?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("name") == name);
                node = node?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.LocalName == "value");
                if (node == null) { throw new InvalidArgumentException("Unknown parameter name: " + name); }
                return node.InnerText;
            }
            set
            {
                // Only the stream is signalled here, while Description and Invalidate also signal
                // the workspace.
                LibraryAccess.SetParameter(BasePath + name, value);
                SignalChanged(name);
                RaisePropertyChanged("List");
                stream.SignalModified();
            }
        }


        public string Description
        {
            get
            {
                // Reading goes through the indexer under the key description, so it throws when
                // the stream has no such parameter.
                return this["description"];
            }
            set
            {
                // A set raises List and then Description changed, and signals the stream twice:
                // once inside the indexer and once below.
                this["description"] = value;
                RaisePropertyChanged("Description");
                stream.SignalModified();
                stream.Workspace.SignalModified();
            }
        }
    }
}
