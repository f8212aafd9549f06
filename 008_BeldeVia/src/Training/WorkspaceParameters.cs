/*
 * Exposes one workspace's parameters. Reads search an XML copy of that workspace's parameters
 * element, taken from the shared cache. Writes go through library access under a path prefixed
 * with the workspace's unique name. The typed properties write through the string indexer, then
 * raise change notifications and mark the workspace modified.
 */
using System;
using System.Linq;
using System.Xml;

namespace BeldeVia.Training
{
    internal class WorkspaceParameters : Parameters, IWorkspaceParameters, BeldeVia.IWorkspaceParameters
    {
        protected Workspace workspace;

        internal WorkspaceParameters(Workspace workspace) : base(workspace.LibraryAccess, workspace.workspaceList.Cache, d =>
        {
            // The loader fails unless the workspace is open. It then copies the parameters element
            // of the workspace whose id equals UniqueName into a new standalone document.
            if (!workspace.IsOpen)
                throw new LogicException("workspace is not open");

            var x = new XmlDocument();
            x.LoadXml(d.SelectNodes("/workspaces/workspace").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("id") == workspace.UniqueName)["parameters"].OuterXml);

            return x;
        })
        {
            this.workspace = workspace;
        }

        internal override void Invalidate()
        {
            base.Invalidate();
            workspace.SignalModified();
        }

        /// <summary>
        /// With UniqueName "ws1", setting "description" writes to "workspaces/ws1/description".
        /// </summary>
        protected override string BasePath => "workspaces/" + workspace.UniqueName + "/";

        public override string this[string name]
        {
            get
            {
                // Finds the first child of the root whose name attribute matches, then that
                // child's value element. An absent document, parameter or value element throws.
                var element = List.DocumentElement?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("name") == name)?.ChildNodes.Cast<XmlElement>().FirstOrDefault(e => e.LocalName == "value");

                if (element == null)
                    throw new InvalidArgumentException("Unknown parameter name: " + name);
                
                return element.InnerText;
            }

            set
            {
                LibraryAccess.SetParameter(BasePath + name, value, null);
                SignalChanged(name);
                RaisePropertyChanged(nameof(List));
            }
        }

        public DeploymentTarget DeploymentTarget
        {
            get
            {
                // The stored text must parse as a DeploymentTarget member, which matches how the
                // setter stores the enum name.
                return (DeploymentTarget)Enum.Parse(typeof(DeploymentTarget), this["deployment_target"]);
            }

            set
            {
                this["deployment_target"] = value.ToString(); 
                RaisePropertyChanged(nameof(DeploymentTarget));
                workspace.SignalModified();
            }
        }
        public string Description
        {
            get
            {
                return this["description"];
            }
            set
            {
                this["description"] = value;
                RaisePropertyChanged(nameof(Description));
                workspace.SignalModified();
            }
        }
    }
}
