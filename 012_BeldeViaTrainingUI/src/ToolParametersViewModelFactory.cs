/*
 * Selects a parameters view model from the tool's runtime interface and, for Red and Green tools,
 * from its ToolType value as well.
 */
using System;
using NLog;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class ToolParametersViewModelFactory : IToolParametersViewModelFactory
    {
		public IToolParametersViewModel Create(ITool tool)
        {
            // Every Blue tool matches here whatever its Type, before the Red and Green checks run.
            if (tool is IBlueTool)
            {
                return new BlueToolParametersViewModel(tool as IBlueTool);
            }

            // Each Red and Green branch needs both the interface and one specific Type. The quick
            // and standard variants receive the tool as ITool, and the legacy ones receive it as
            // the cast interface. A Red tool whose Type is, say, GreenStandard matches no branch.
            if (tool is IRedTool redTool && tool.Type == ToolType.RedLegacy)
            {
                return new RedToolParametersViewModel(tool as IRedTool);
            }

            if (tool is IRedTool redQuickHighDetailTool && tool.Type == ToolType.RedHighDetailQuick)
            {
                return new ToolParametersQuickHighDetailRedViewModel(tool);
            }

            if (tool is IRedTool redHighDetailTool && tool.Type == ToolType.RedStandard)
            {
                return new ToolParametersHighDetailRedViewModel(tool);
            }

            if (tool is IGreenTool greenTool && tool.Type == ToolType.GreenLegacy)
            {
                return new GreenToolParametersViewModel(tool as IGreenTool);
            }
            
            if (tool is IGreenTool greenHighDetailTool && tool.Type == ToolType.GreenStandard)
            {
                return new ToolParametersHighDetailGreenViewModel(tool);
            }

            if (tool is IGreenTool greenQuickHighDetailTool && tool.Type == ToolType.GreenHighDetailQuick)
            {
                return new ToolParametersQuickHighDetailGreenViewModel(tool);
            }

            // A tool that matches no branch, or a null tool, returns null instead of throwing.
            return null;
        }
    }
}
