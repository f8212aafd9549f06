/*
 * Declares parameter contracts for image selection, tools, samples, workspaces, training, regions
 * of interest and tool chains. Six of the seven interfaces pair settable properties with a Clone
 * method returning the matching Model class. ISample has no Clone; instead it carries a
 * Model.StepParam plus check, completion, error and progress fields.
 */
using System.Resources;

namespace AutomaticTest.Interface
{
    /// <summary>
    /// The three mode booleans are independent properties; nothing here makes them exclusive.
    /// IndexOfImage is an int with no range stated.
    /// </summary>
    public interface ISelectImagesParam
    {
        #region public properties
        bool UnitMode { get; set; }
        bool MultiShiftMode { get; set; }
        bool MultiCtrlMode { get; set; }
        int IndexOfImage { get; set; }
        #endregion

        #region public methods
        AutomaticTest.Model.SelectImagesParam Clone();
        #endregion
    }

    /// <summary>
    /// Separate name and int type fields for creating, selecting and removing let one instance
    /// describe a different tool for each action. Import, export and clone each have their own name
    /// field.
    /// </summary>
    public interface IToolParam
    {
        #region public properties
        string ToolName { get; set; }
        string SelectedToolName { get; set; }
        string RemoveToolName { get; set; }
        int RemoveToolType { get; set; }
        int SelectedToolType { get; set; }
        int ToolType { get; set; }
        System.Collections.ObjectModel.ObservableCollection<string> ToolList { get; set; }
        string ExportPath { get; set; }
        string ImportPath { get; set; }
        string ImportedToolName { get; set; }
        string ExportedToolName { get; set; }
        string ClonedToolName { get; set; }
        #endregion

        #region public methods
        AutomaticTest.Model.ToolParam Clone();
        #endregion
    }

    /// <summary>
    /// Total and Current are plain ints; this contract does not bound Current by Total or forbid
    /// negative values.
    /// </summary>
    public interface ISample
    {
        #region public properties
        int Seq { get; set; }
        string Content { get; set; }

        AutomaticTest.Model.StepParam Parameter { get; set; }

        bool IsChecked { get; set; }
        bool IsCheckedTarget { get; set; }
        bool IsCompleted { get; set; }
        bool IsError { get; set; }

        bool IsRun { get; set; }
        int Total { get; set; }
        int Current { get; set; }

        bool IsSelected { get; set; }
        #endregion
    }

    /// <summary>
    /// Clone returns Model.WorkspaceParam. Open, import, export and runtime locations are held as
    /// separate path strings.
    /// </summary>
    public interface IWorkspaceParam
    {
        #region public methods
        AutomaticTest.Model.WorkspaceParam Clone();
        #endregion

        #region public properties
        string WorkspaceName { get; set; }
        System.Collections.ObjectModel.ObservableCollection<string> WorkspaceList { get; set; }
        string OpenPath { get; set; }
        string ImportPath { get; set; }
        string ExportPath { get; set; }
        string RuntimePath { get; set; }
        bool CanCreateRuntimeWorkspace { get; set; }
        string ClonedWorkspaceName { get; set; }
        #endregion
    }

    /// <summary>
    /// IsFromAll/IsFromSets and IsCurrentView/IsMultiViews/IsAllViews are separate booleans, so
    /// choosing only one of each is left to the implementation. Ratio is a double.
    /// </summary>
    public interface ITrainParam 
    {
        #region public methods
        AutomaticTest.Model.TrainParam Clone();
        #endregion

        #region public properties
        bool IsCompletedTrain { get; set; }
        bool IsWaitMinutesTrain { get; set; }
        int WaitTime { get; set; }
        bool IsFromAll { get; set; }
        bool IsFromSets { get; set; }
        double Ratio { get; set; }
        string AddedSetName { get; set; }
        string RemovedSetName { get; set; }
        string ChangedSetName { get; set; }
        bool IsCurrentView { get; set; }
        bool IsMultiViews { get; set; }
        bool IsAllViews { get; set; }
        string SetColor { get; set; }
        System.Collections.ObjectModel.ObservableCollection<AutomaticTest.Model.SetInfo> SetList { get; set; }
        #endregion
    }

    /// <summary>
    /// IsPercent and IsPixel are two separate flags. The four doubles carry no unit of their own.
    /// </summary>
    public interface IRoiParam
    {
        #region public methods
        AutomaticTest.Model.RoiParam Clone();
        #endregion

        #region public properties
        bool IsPercent { get; set; }
        bool IsPixel { get; set; }

        double OffsetX { get; set; }
        double OffsetY { get; set; }
        double AreaWidth { get; set; }
        double AreaHeight { get; set; }
        #endregion
    }

    /// <summary>
    /// UpperToolName sits beside ToolName and ToolType, so a single instance names both tools of
    /// the chain.
    /// </summary>
    public interface IToolChainParam
    {
        #region public methods
        AutomaticTest.Model.ToolChainParam Clone();
        #endregion

        #region public properties
        string UpperToolName { get; set; }
        string ToolName { get; set; }
        int ToolType { get; set; }
        #endregion
    }
}
