/*
 * Messenger message reporting a tool's task type and status. Type and Status are fixed at
 * construction.
 */
using GalaSoft.MvvmLight.Messaging;
using BeldeVia.Training;

namespace BeldeVia.Training.UI
{
    public class ToolStatusChangedMessage : MessageBase
    {
        public enum TaskStatus
        {
            Completed,
            Aborted,
            Busy
        };

        public enum TaskType
        {
            Training,
            ProcessingOnly
        };

        /// <summary>
        /// Unlike Type and Status, Tool is a public field, so it can be reassigned after
        /// construction.
        /// </summary>
        public ITool Tool;

        public ToolStatusChangedMessage(ITool tool, TaskType taskType, TaskStatus taskStatus)
        {
            Tool = tool;
            Type = taskType;
            Status = taskStatus;
        }

        public TaskType Type { get; }

        public TaskStatus Status { get; }
    }
}
