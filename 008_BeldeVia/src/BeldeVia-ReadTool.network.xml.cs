/*
 * Maps the XML tool-tree document onto classes for XmlSerializer and flattens that tree into a
 * single list. The root holds the top-level tool elements. Each tool can nest more tool elements
 * and carries a status with flags, an error text and tasks, and each task can carry progress
 * values that all stay strings. GetAllTools passes each top-level tool to the private recursive
 * helpers, which append into one shared list.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace BeldeVia
{

    [XmlRoot("tool_tree")]
    public class ToolTreeModel
    {
        /// <summary>
        /// Only the tool elements directly under the root land here; deeper ones go into each
        /// tool's Children.
        /// </summary>
        [XmlElement("tool")]
        public List<ToolModel> Tools { get; set; }
    }

    public class ToolModel
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("uuid")]
        public string Uuid { get; set; }

        [XmlElement("status")]
        public ToolStatusModel Status { get; set; }

        /// <summary>
        /// This uses the same element name as the root list, so tools nest to any depth; this is
        /// the recursion that GetChildren follows.
        /// </summary>
        [XmlElement("tool")]
        public List<ToolModel> Children { get; set; }
    }

    public class ToolStatusModel
    {
        /// <summary>
        /// Flags left out of the XML stay false; present values are read as xsd:boolean, so true,
        /// false, 1 or 0.
        /// </summary>
        [XmlAttribute("ready")]
        public bool Ready { get; set; }

        [XmlAttribute("busy")]
        public bool Busy { get; set; }

        [XmlAttribute("loaded")]
        public bool Loaded { get; set; }

        [XmlAttribute("legacy_sua_model")]
        public bool LegacySuaModel { get; set; }

        [XmlAttribute("needs_training")]
        public bool NeedsTraining { get; set; }

        [XmlAttribute("error")]
        public string Error { get; set; }

        [XmlElement("task")]
        public List<TaskModel> Tasks { get; set; }
    }

    public class TaskModel
    {
        [XmlAttribute("taskid")]
        public string TaskId { get; set; }

        [XmlAttribute("busy")]
        public bool Busy { get; set; }

        [XmlAttribute("canceled")]
        public bool Canceled { get; set; }

        [XmlAttribute("error")]
        public string Error { get; set; }

        [XmlElement("progress")]
        public ToolProgressModel Progress { get; set; }
    }

    public class ToolProgressModel
    {
        /// <summary>
        /// Progress attributes are kept as raw text, so any number or time parsing is left to
        /// whoever reads them.
        /// </summary>
        [XmlAttribute("value")]
        public string Value { get; set; }

        [XmlAttribute("eta")]
        public string Eta { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("task_name")]
        public string TaskName { get; set; }

        [XmlAttribute("elapsed_time")]
        public string ElapsedTime { get; set; }

        [XmlAttribute("min_loss")]
        public string MinLoss { get; set; }

        [XmlAttribute("min_epoch")]
        public string MinEpoch { get; set; }

        [XmlAttribute("current_loss")]
        public string CurrentLoss { get; set; }

        [XmlAttribute("current_epoch")]
        public string CurrentEpoch { get; set; }
    }

    public static class ToolTreeExtension
    {
        /// <summary>
        /// Returns the tools in depth-first preorder, with each parent before its children and
        /// siblings in document order. A root with tools A(B(C), D) and E yields A, B, C, D, E.
        /// </summary>
        public static List<ToolModel> GetAllTools(this ToolTreeModel toolTreeModel)
        {
            var toolModel = new List<ToolModel>();
            foreach (var tool in toolTreeModel.Tools)
            {
                toolModel.AddRange(GetTools(tool));
            }
            return toolModel;
        }

        static List<ToolModel> GetTools(ToolModel parent)
        {
            List<ToolModel> tools = new List<ToolModel>();
            GetChildren(parent, tools);
            return tools;
        }

        /// <summary>
        /// Appends into the list the caller owns rather than building and merging new lists, so
        /// each tool is added once. Null entries are skipped, and recursion depth equals nesting
        /// depth.
        /// </summary>
        static void GetChildren(ToolModel parent, List<ToolModel> tools)
        {
            if (parent == null)
            {
                return;
            }

            tools.Add(parent);

            if (parent.Children != null)
            {
                foreach (ToolModel tool in parent.Children)
                {
                    GetChildren(tool, tools);
                }
            }
        }
    }
}
