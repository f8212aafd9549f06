/*
 * Writes GUI actions as one-line JSON records to a daily NLog file. InitData must run first,
 * because WriteLog silently drops every message until it has succeeded. LogInfoInitialize records
 * a snapshot of all streams and their tool trees with Mode 10. ActionStreamLog and ActionToolLog
 * each record a single action, storing the ActionMode as its integer value. Every record carries
 * the local date and time. The state shared by all calls is the static _initialized flag and
 * NLog's process-wide configuration, which InitData replaces.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using BeldeVia.Training;

namespace BeldeVia.Training.UI.GUI_Log
{
    public static class UILogManager
    {
        /// <summary>
        /// Records store these values as plain integers in Mode, so renumbering a member changes
        /// what existing log lines mean. Values 7–9 and 11–19 are unused.
        /// </summary>
        public enum ActionMode
        {
            Create,     //0
            Click,      //1
            Clone,      //2
            Rename,     //3
            Remove,     //4
            Train,      //5
            Process,    //6
            Workspace=10,
            StreamAdd = 20,
            StreamRename = 21,
            StreamClone = 22,
            StreamRemove = 23,
        }

        /// <summary>
        /// Reassigned on every WriteLog call, so it holds no state that outlives a single write.
        /// </summary>
        private static NLog.Logger _logger;
        /// <summary>
        /// Set only after NLog has been configured. If InitData fails, the flag stays false and a
        /// later InitData call tries again.
        /// </summary>
        private static bool _initialized = false;
        private static readonly System.Version AssemblyVersion = typeof(UILogManager).Assembly.GetName().Version;
        /// <summary>
        /// The folder sits under the user's roaming application-data path and its name ends in the
        /// assembly's minor version, so minor version 3 gives a folder ending in "2.3".
        /// </summary>
        private static readonly string LogDirectory = String.Format(@"{0}/Cognex Corporation/Cognex VisionPro Deep Learning 2.{1}/guilogs",
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), AssemblyVersion.Minor);

        /// <summary>
        /// Filled by each logging method with Date formatted as yyyyMMdd and Time as 24-hour
        /// HH:mm:ss, for example "20240105" and "14:03:27".
        /// </summary>
        public class GetDateTime
        {
            [JsonProperty]
            public string Date { get; set; }

            [JsonProperty]
            public string Time { get; set; }
        }

        /// <summary>
        /// ParentType and ParentName are "input" for a tool without a parent. Only ActionToolLog
        /// sets NewName; elsewhere it stays null and Newtonsoft's default settings still write it
        /// as null.
        /// </summary>
        public class ToolInfo
        {
            [JsonProperty]
            public string ParentType { get; set; }

            [JsonProperty]
            public string ParentName { get; set; }

            [JsonProperty]
            public string Type { get; set; }

            [JsonProperty]
            public string Name { get; set; }

            [JsonProperty]
            public string NewName { get; set; }
        }

        public class StreamInfo
        {
            [JsonProperty]
            public string StreamName { get; set; }

            [JsonProperty]
            public List<ToolInfo> Tools { get; set; }
        }

        /// <summary>
        /// Shape of the snapshot record that LogInfoInitialize writes, with Mode always set to
        /// Workspace (10).
        /// </summary>
        public class WorkspaceInfo
        {
            [JsonProperty]
            public GetDateTime DateTime { get; set; }

            [JsonProperty]
            public int Mode { get; set; }

            [JsonProperty]
            public string WorkspaceName { get; set; }

            [JsonProperty]
            public List<StreamInfo> Streams { get; set; }
        }

        /// <summary>
        /// Shape of a single tool action record; WorkspaceName and StreamName come from the tool's
        /// stream and may be null.
        /// </summary>
        public class ActionToolInfo
        {
            [JsonProperty]
            public GetDateTime DateTime { get; set; }

            [JsonProperty]
            public int Mode { get; set; }

            [JsonProperty]
            public string WorkspaceName { get; set; }

            [JsonProperty]
            public string StreamName { get; set; }

            [JsonProperty]
            public ToolInfo ToolInfo { get; set; }
        }

        /// <summary>
        /// Shape of a single stream action record; StreamName and StreamNewName are filled by
        /// ActionStreamLog as described there.
        /// </summary>
        public class ActionStreamInfo
        {
            [JsonProperty]
            public GetDateTime DateTime { get; set; }

            [JsonProperty]
            public int Mode { get; set; }

            [JsonProperty]
            public string WorkspaceName { get; set; }

            [JsonProperty]
            public string StreamName { get; set; }

            [JsonProperty]
            public string StreamNewName { get; set; }
        }
        /// <summary>
        /// Configures NLog once to send Info messages to the GUI log file; repeated calls after
        /// success return at once.
        /// </summary>
        public static void InitData()
        {
            if (_initialized)
            {
                return;
            }
            // Only BeldeVia.Exception is caught, which leaves _initialized false; exceptions of
            // other types propagate to the caller.
            try
            {
                // The date is taken once, when InitData runs, so the base file name keeps that
                // day's date for the rest of the process.
                string time = System.DateTime.Now.ToString("yyyyMMdd");
                NLog.Targets.FileTarget logfile = new NLog.Targets.FileTarget();
                logfile.FileName = LogDirectory + "\\cognex deep learning studio_" + time + ".gui.info.log";
                // Only the raw message is written, so each line in the file is exactly one JSON
                // record.
                logfile.Layout = "${message}";
                logfile.MaxArchiveFiles = 89;
                // NLog rolls the file daily and keeps at most 89 archived files.
                logfile.ArchiveEvery = FileArchivePeriod.Day;

                // The minimum and maximum levels are both Info, so only Info events from any
                // logger reach the file.
                NLog.Config.LoggingRule rule = new NLog.Config.LoggingRule("*", LogLevel.Info, LogLevel.Info, logfile);
                NLog.Config.LoggingConfiguration config = new NLog.Config.LoggingConfiguration();
                config.AddTarget("GUI_Log", logfile);
                config.LoggingRules.Add(rule);
                // Assigning this replaces any NLog configuration already active in the process.
                NLog.LogManager.Configuration = config;

                _initialized = true;
            }
            catch (BeldeVia.Exception)
            {
                
            }
        }
        /// <summary>
        /// Writes one line at Info level through the "GUI_Log" logger, or does nothing before
        /// InitData has succeeded.
        /// </summary>
        private static void WriteLog(string strMsg)
        {
            if (!_initialized)
            {
                return;
            }
            _logger = NLog.LogManager.GetLogger("GUI_Log");
            _logger.Info(strMsg);
        }

        /// <summary>
        /// Builds one record listing every stream with its tools. Each tool in a stream's Tools
        /// list is added, followed depth-first by its descendants. For example, tool A with child
        /// B, where B has child C, yields A, B, C.
        /// </summary>
        public static void LogInfoInitialize(IWorkspace workspace)
        {
            List<StreamInfo> allStreams = new List<StreamInfo>();

            foreach (IStream stream in workspace.Streams)
            {
                List<ToolInfo> currentTools = new List<ToolInfo> { };
                IToolList tools = workspace.Streams[stream.Name].Tools;
                foreach (ITool iTool in tools)
                {
                    // Default used when the tool has no parent.
                    string parentType = "input";
                    string parentName = "input";

                    if (iTool.Parent != null)
                    {
                        parentType = iTool.Parent.Type.ToString();
                        parentName = iTool.Parent.Name;
                    }
                    currentTools.Add(new ToolInfo { ParentType = parentType, ParentName = parentName, Type = iTool.Type.ToString(), Name = iTool.Name });
                    // Appends this tool's descendants right after it, before moving on to the next
                    // tool in the list.
                    AddToolInfo(iTool, currentTools);
                }
                allStreams.Add(new StreamInfo { StreamName = stream.Name, Tools = currentTools });
            }

            var dateTimeTmp = new GetDateTime { Date = System.DateTime.Now.ToString("yyyyMMdd"), Time = System.DateTime.Now.ToString("HH:mm:ss") };

            var workspaceInfo = new WorkspaceInfo
            {
                DateTime = dateTimeTmp,
                Mode = (int)ActionMode.Workspace,
                WorkspaceName = workspace.DisplayName,
                Streams = allStreams
            };
            string strRes = JsonConvert.SerializeObject(workspaceInfo, Formatting.None);
            WriteLog(strRes);
        }

        /// <summary>
        /// Recursively appends a tool's children and their descendants in depth-first order. It
        /// returns at once when Children is null or empty, so recursion stops at leaf tools.
        /// </summary>
        private static void AddToolInfo(ITool tool, List<ToolInfo> currentTools)
        {
            if (tool.Children == null || tool.Children.Count <= 0)
            {
                return;
            }
            foreach (ITool childTool in tool.Children)
            {
                string parentType = "input";
                string parentName = "input";
                if (tool.Parent != null)
                {
                    parentType = childTool.Parent.Type.ToString();
                    parentName = childTool.Parent.Name;
                }

                currentTools.Add(new ToolInfo { ParentType = parentType, ParentName = parentName, Type = childTool.Type.ToString(), Name = childTool.Name });
                AddToolInfo(childTool, currentTools);
            }
        }
        /// <summary>
        /// Logs a stream action. The caller's currentStreamName goes into StreamName and the
        /// stream's present Name goes into StreamNewName. With the default "", StreamName is logged
        /// as an empty string.
        /// </summary>
        public static void ActionStreamLog(IStream stream, ActionMode mode,  string currentStreamName = "")
        {
            var dateTimeTmp = new GetDateTime { Date = System.DateTime.Now.ToString("yyyyMMdd"), Time = System.DateTime.Now.ToString("HH:mm:ss") };

            var streamInfo = new ActionStreamInfo
            {
                DateTime = dateTimeTmp,
                Mode = (int)mode,
                WorkspaceName = stream.Workspace?.DisplayName,
                StreamNewName = stream.Name,
                StreamName = currentStreamName
            };

            string strRes = JsonConvert.SerializeObject(streamInfo, Formatting.None);
            WriteLog(strRes);
        }

        /// <summary>
        /// Logs one tool action and writes nothing for a null tool. NewName defaults to "", which
        /// is serialized as an empty string rather than null.
        /// </summary>
        public static void ActionToolLog(ITool tool, ActionMode mode, string strNewName = "")
        {
            if (tool == null)
            {
                return;
            }
            string parentType = "input";
            string parentName = "input";
            if (tool.Parent != null)
            {
                parentType = tool.Parent.Type.ToString();
                parentName = tool.Parent.Name;
            }

            var dateTimeTmp = new GetDateTime { Date = System.DateTime.Now.ToString("yyyyMMdd"), Time = System.DateTime.Now.ToString("HH:mm:ss") };

            var toolInfotmp = new ToolInfo { ParentType = parentType, ParentName = parentName, Type = tool.Type.ToString(), Name = tool.Name, NewName = strNewName };
            var toolInfo = new ActionToolInfo
            {
                DateTime = dateTimeTmp,
                Mode = (int)mode,
                WorkspaceName = tool.Stream?.Workspace?.DisplayName,
                StreamName = tool.Stream?.Name,
                ToolInfo = toolInfotmp
            };

            string strRes = JsonConvert.SerializeObject(toolInfo, Formatting.None);
            WriteLog(strRes);
        }
    }
}
