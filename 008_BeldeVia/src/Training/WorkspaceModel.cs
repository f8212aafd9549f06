using System;
using System.Collections.Generic;

using System.Xml.Serialization;

namespace BeldeVia.Training
{
    /// <summary>
    /// Workspace model class
    /// </summary>
    public class WorkspaceModel
    {
        /// <summary>
        /// ID
        /// </summary>
        [XmlAttribute("id")]
        public string Id { get; set; }

        /// <summary>
        /// Indicating if the workspace is opened
        /// </summary>
        [XmlAttribute("is_open")]
        public bool IsOpen { get; set; }

        /// <summary>
        /// Indicating if the workspace is locked
        /// </summary>
        [XmlAttribute("is_locked")]
        public bool IsLocked { get; set; }

        /// <summary>
        /// Size of the workspace
        /// </summary>
        [XmlAttribute("size")]
        public long Size { get; set; }

        /// <summary>
        /// Indicating if the workspace is ready
        /// </summary>
        [XmlAttribute("ready")]
        public bool Ready { get; set; }

        /// <summary>
        /// Indicating if the workspace is busy
        /// </summary>
        [XmlAttribute("busy")]
        public bool Busy { get; set; }

        /// <summary>
        /// Indicating if the workspace is modified
        /// </summary>
        [XmlAttribute("is_modified")]
        public bool IsModified { get; set; }

        /// <summary>
        /// Time of last modifications
        /// </summary>
        [XmlAttribute("last_modified")]
        public string LastModified { get; set; }

        /// <summary>
        /// Indicating if the workspace was modified since auto-save
        /// </summary>
        [XmlAttribute("is_modified_since_auto_save")]
        public bool IsModifiedSinceAutoSave { get; set; }

        /// <summary>
        /// Display name
        /// </summary>
        [XmlAttribute("display_name")]
        public string DisplayName { get; set; }

        /// <summary>
        /// ID in UUID format
        /// </summary>
        [XmlAttribute("uuid")]
        public Guid UUID { get; set; }

        /// <summary>
        /// Workspace version
        /// </summary>
        [XmlAttribute("version")]
        public int Version { get; set; }

        /// <summary>
        /// Versions available
        /// </summary>
        [XmlAttribute("available_versions")]
        public string AvailableVersions { get; set; }
    }

    /// <summary>
    /// Workspace list model class
    /// </summary>
    [XmlRoot("workspaces")]
    public class WorkspaceListModel
    {
        /// <summary>
        /// List of workspaces
        /// </summary>
        [XmlElement("workspace")]
        public List<WorkspaceModel> Workspaces { get; set; }
    }
}
