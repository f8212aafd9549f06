/*
 * Contract for the full settings bundle of one test step: one sub-parameter per step kind,
 * nineteen in all, each typed by its own interface, plus a filter string and three display flags.
 * Clone returns the concrete StepParam, which is the implementation shown with these files and
 * copies every sub-parameter through that sub-parameter's own Clone.
 */
using BeldeVia.Training.GUI.Tests.Model;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IParameter
    {
        IWorkspaceParam WorkspaceTest { get; set; }
        IAddImagesParam AddImagesTest { get; set; }
        IRemoveImagesParam RemoveImagesTest { get; set; }
        IRenameImagesParam RenameImagesTest { get; set; }
        IToolParam ToolTest { get; set; }
        ISelectImagesParam SelectImageTest { get; set; }
        ILabelViewParam LabelViewTest { get; set; }
        IClearViewParam ClearViewTest { get; set; }
        IRoiParam RoiTest { get; set; }
        ITrainParam TrainTest { get; set; }
        IBlueLocateParam BlueLocateTest { get; set; }
        IBlueReadParam BlueReadTest { get; set; }
        IGreenToolHDMParam GreenHDMParamTest { get; set; }
        IGreenToolFocusParam GreenFocusParamTest { get; set; }
        IRedToolFocusParam RedFocusParamTest { get; set; }
        IRedToolHDMParam RedHDMParamTest { get; set; }
        IToolChainParam ToolChainTest { get; set; }
        IBlueFeatureParam BlueFeatureTest { get; set; }
        IResizeParam ResizeTest { get; set; }
        /// <summary>
        /// Filter and the three flags below are plain values, the only members here not backed by a
        /// sub-parameter with its own Clone.
        /// </summary>
        string Filter { get; set; }
        bool ShowDatabaseOverview { get; set; }
        bool ShowToolParameter { get; set; }
        bool IsExpertMode { get; set; }

        StepParam Clone();
    }
}
