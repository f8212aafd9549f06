/*
 * Reads workspace-scoped parameters through the inherited indexer, with paths rooted under the
 * workspace's unique name. List fetches the full parameter listing and narrows it to this
 * workspace's element.
 */
using System;
using System.Xml;

namespace BeldeVia.Runtime
{
    internal class WorkspaceParameters : Parameters, IWorkspaceParameters
    {
        private Workspace workspace;
        public WorkspaceParameters(Workspace workspace)
            : base(workspace.LibraryAccess)
        {
            this.workspace = workspace;
        }

        public string Description => this["description"];

        /// <summary>
        /// Parsing ignores case, and an unrecognised value makes Enum.Parse throw.
        /// </summary>
        public DeploymentTarget DeploymentTarget => (DeploymentTarget)Enum.Parse(typeof(DeploymentTarget), this["deployment_target"], true);

        protected override string BasePath { get { return String.Format("workspaces/{0}/", workspace.UniqueName); } }

        public override System.Xml.XmlDocument List
        {
            get
            {
                var doc = new XmlDocument();
                doc.LoadXml(LibraryAccess.ListParameters(BasePath + "parameters", -1, null));
                // Reloads the same document with only the matching workspace element; with no
                // match, SelectSingleNode yields null and OuterXml throws.
                doc.LoadXml(doc.SelectSingleNode("/parameters/group[@name='workspaces']/workspace[@name=" + Extension.XPathLiteral(workspace.UniqueName) + "]").OuterXml);
                return doc;
            }
        }
    }
}
