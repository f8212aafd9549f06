/*
 * Parameters for one stream, addressed under workspaces/<workspace>/streams/<stream>/. List
 * fetches the parameter tree from the library and then replaces the document with just this
 * stream's element, so callers see that element as the root.
 */
using System.Xml;

namespace BeldeVia.Runtime
{
	internal class StreamParameters : Parameters, IStreamParameters
	{
		Stream stream;

		public StreamParameters(Stream stream) : base(stream.Workspace.LibraryAccess)
		{
			this.stream = stream;
		}

		public string Description
		{
			get { return this["description"]; }
		}

		protected override string BasePath
		{
			get { return "workspaces/" + stream.Workspace.UniqueName + "/streams/" + stream.Name + "/"; }
		}

		public override XmlDocument List
		{
			get
			{
				XmlDocument xml = new XmlDocument();
				xml.LoadXml(LibraryAccess.ListParameters(BasePath + "parameters", -1));
				xml.LoadXml(xml.SelectSingleNode("/parameters/group[@name='workspaces']/workspace[@name=" + Extension.XPathLiteral(stream.Workspace.UniqueName) + "]/group[@name='streams']/stream[@name='" + stream.Name + "']").OuterXml);
				return xml;
			}
		}
	}
}
