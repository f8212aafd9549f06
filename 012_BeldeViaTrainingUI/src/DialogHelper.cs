/*
 * Asks the user to confirm copy and task actions on workspaces, streams and tools, and returns the
 * answer as a Status or a MessageBoxResult. Copy confirmation is needed only when a tool has a
 * non-empty pre-trained model name, read from high-detail parameters first and plain parameters
 * second. Task confirmation collects the names of tools whose parameters are not synced, formats
 * each with its stream name and lists them one per line in the message. Message boxes go through
 * DispatcherHelper.CheckBeginInvokeOnUI. On the UI thread it runs the action at once, so the
 * answer is set when the call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using GalaSoft.MvvmLight.Threading;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    public class DialogHelper
    {
        /// <summary>
        /// Example: high-detail parameters naming a model give true; parameters of neither
        /// interface, or a null or empty name, give false.
        /// </summary>
        internal static bool HasIncrementalLearning(ITool tool)
        {
            string preTrainedModelName;
            IToolParametersHighDetail highDetail = tool.ParametersBase as IToolParametersHighDetail;
            if (highDetail != null)
            {
                preTrainedModelName = highDetail.PreTrainedModelName;
            }
            else
            {
                var normalDetail = tool.ParametersBase as IToolParameters;
                preTrainedModelName = normalDetail != null ? normalDetail.PreTrainedModelName : string.Empty;
            }

            return !string.IsNullOrEmpty(preTrainedModelName);
        }

        public enum Status
        {
            Continue,
            Abort,
        }
        /// <summary>
        /// Every descendant tool of every stream is checked; the question is asked only if at least
        /// one has incremental learning, and otherwise the copy continues without a prompt.
        /// </summary>
        public static Status ConfirmBeforeCopy(IWorkspace workspace, string msgTitle)
        {
            // do something if any tool type is incremental. 
            if (workspace.Streams.SelectMany(stream => stream?.Tools?.Descendants).Any(HasIncrementalLearning))
            {
                // if the copied workspace is incremental, need to leave pre-trained model setting.
                var result = MessageBoxResult.No;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {

                    result = WindowService.ShowMessageBox(
                        BeldeVia.UI.Properties.Resources.Incremental_PreTrainedModel_RemoveWarning,
                        msgTitle,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);
                });

                // Yes continues and No aborts.
                if (result != MessageBoxResult.No)
                    return Status.Continue;
                else
                    return Status.Abort;
            }
            else
                return Status.Continue;
        }

        public static Status ConfirmBeforeCopy(ITool tool, string msgTitle)
        {
            // do something if any tool type is incremental. 
            if (HasIncrementalLearning(tool))
            {
                // if the copied workspace is incremental, need to leave pre-trained model setting.
                var result = MessageBoxResult.No;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    result = WindowService.ShowMessageBox(
                        BeldeVia.UI.Properties.Resources.Incremental_PreTrainedModel_RemoveWarning,
                        msgTitle,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);
                });


                if (result != MessageBoxResult.No)
                    return Status.Continue;
                else
                    return Status.Abort;
            }
            else
                return Status.Continue;
        }

        /// <summary>
        /// Starts at Yes, so when all parameters are synced no box is shown and the task goes
        /// ahead.
        /// </summary>
        public static System.Windows.MessageBoxResult ConfirmChangedParametersBeforeTask(IWorkspace workspace, string msgTitle)
        {
            string toolFullNames;
            var result = MessageBoxResult.Yes;
            if (!CheckWorkspaceToolParametersSynced(workspace, out toolFullNames))
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    result = WindowService.ShowMessageBox(
                        string.Format(BeldeVia.UI.Properties.Resources.Generic_ToolParametersWereChanged, toolFullNames),
                        msgTitle,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);
                });

            }

            return result;
        }

        public static System.Windows.MessageBoxResult ConfirmChangedParametersBeforeTask(IStream stream, string msgTitle)
        {
            string toolFullNames;
            var result = MessageBoxResult.Yes;
            if (!CheckStreamToolParametersSynced(stream, out toolFullNames))
            {
                // Without a UI dispatcher no box is shown, and Yes is returned even when tools are
                // unsynced.
                if (DispatcherHelper.UIDispatcher != null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        result = WindowService.ShowMessageBox(
                            string.Format(BeldeVia.UI.Properties.Resources.Generic_ToolParametersWereChanged, toolFullNames),
                            msgTitle,
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question);
                    });

                }
            }

            return result;
        }

        private static bool CheckWorkspaceToolParametersSynced(IWorkspace workspace, out string toolFullNames)
        {
            var bSynced = true;
            toolFullNames = string.Empty;
            var tempToolNameList = new List<string>();

            foreach (var stream in workspace.Streams)
            {
                foreach (var tool in stream.Tools)
                {
                    // Uses the name format that includes the stream; the single-stream check uses
                    // a different resource, and both formats receive the stream name and tool name
                    // as arguments.
                    AddToolNameList(tool, BeldeVia.UI.Properties.Resources.WorkspaceBrowser_ToolFullNameWithStream, stream.Name, ref bSynced, ref tempToolNameList);
                }
            }

            // Names are joined with line breaks; an empty list gives an empty string.
            toolFullNames = string.Join(Environment.NewLine, tempToolNameList);
            return bSynced;
        }

        private static bool CheckStreamToolParametersSynced(IStream stream, out string toolFullNames)
        {
            var bSynced = true;
            toolFullNames = string.Empty;
            var tempToolNameList = new List<string>();

            foreach (var tool in stream.Tools)
            {
                AddToolNameList(tool, BeldeVia.UI.Properties.Resources.WorkspaceBrowser_ToolFullName, stream.Name, ref bSynced, ref tempToolNameList);
            }

            toolFullNames = string.Join(Environment.NewLine, tempToolNameList);
            return bSynced;
        }

       
        /// <summary>
        /// A tool with an empty child list is checked itself; for a tool with children only the
        /// children are checked, and children with children of their own are searched recursively.
        /// Example: A has children B (unsynced) and C (synced, with unsynced child D); the list
        /// gets B then D and bSynced becomes false, while A's own SyncedParameters is not
        /// consulted.
        /// </summary>
        private static void AddToolNameList(ITool tool, string toolNameFormat, string streamName, ref bool bSynced, ref List<string> tempToolNameList)
        {
            if (tool.Children?.Count == 0)
            {
                if (tool.SyncedParameters == false)
                {
                    bSynced = false;
                    tempToolNameList.Add(string.Format(toolNameFormat, streamName, tool.Name));
                }
            }
            else
            {
                foreach (var child in tool.Children)
                {
                    if (child.SyncedParameters == false)
                    {
                        bSynced = false;
                        tempToolNameList.Add(string.Format(toolNameFormat, streamName, child.Name));
                    }

                    if ((child.Children?.Count ?? 0) != 0)
                    {
                        AddToolNameList(child, toolNameFormat, streamName, ref bSynced, ref tempToolNameList);
                    }
                }
            }
        }
       

        public static MessageBoxResult ConfirmChangedParametersBeforeTask(ITool tool, string msgTitle)
        {
            var result = MessageBoxResult.Yes;
            // A synced tool yields Yes with no prompt; otherwise the message names the tool
            // together with its stream.
            if (tool.SyncedParameters)
                return result;

            var toolFullName = string.Format(BeldeVia.UI.Properties.Resources.WorkspaceBrowser_ToolFullNameWithStream, tool.Stream.Name, tool.Name);

            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                result = WindowService.ShowMessageBox(
                       string.Format(BeldeVia.UI.Properties.Resources.Generic_ToolParametersWereChanged, toolFullName),
                       msgTitle,
                       MessageBoxButton.YesNo,
                       MessageBoxImage.Question);
            });

            return result;
        }
    }
}
