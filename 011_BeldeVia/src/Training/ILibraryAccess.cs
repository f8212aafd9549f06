/*
 * Declares the training-side contract for a library: its workspaces, the streams in a workspace,
 * the tools in a stream, and the views, labels, sets, images and training runs of a tool. Almost
 * every member names its target by a WorkspaceName, then a StreamName, then a ToolName, so each
 * call carries the full path down to the object it acts on. Each member carries an authorization
 * attribute: most ask for Write access to the workspace, DeleteWorkspace and RenameWorkspace ask
 * for Owner, four need none, and the two ToolExecCommand members are marked NoOneAuthorized. Most
 * members end with an optional ILibraryAccessContext defaulting to null, and the interface also
 * extends the base ILibraryAccess of the same simple name and IDisposable.
 */
using System;
using System.Collections.Generic;
using System.IO;

using RalteFen.NET.Interfaces;


namespace BeldeVia.Training
{
    /// <summary>
    /// an access to a library (which is located under a certain path).
    /// </summary>
    public interface ILibraryAccess : BeldeVia.ILibraryAccess, System.IDisposable
    {
        #region WORKSPACE METHODS

        /// <summary>
        /// TryLock, Unlock and IsLocked each take only the workspace and answer with a bool. The
        /// workspace name is the only key a caller passes for all three. Optional defaults such as
        /// context = null are taken from the declaration the call is made through, so a call
        /// through this interface uses these defaults even if an implementing class declares
        /// different ones.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        bool TryLock(WorkspaceName workspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        bool Unlock(WorkspaceName workspace, ILibraryAccessContext context = null);

        /// <summary>
        /// The attributes sit on the interface members, and reflection on an implementing class's
        /// method does not return attributes declared on the interface method. Anything that reads
        /// them has to look them up here.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        bool IsLocked(WorkspaceName workspace, ILibraryAccessContext context = null);

        /// <summary>
        /// HasAutoSave pairs with the autosave flags on three other members: recoverFromAutoSave on
        /// OpenWorkspace, discardAutoSave on CloseWorkspace and autoSave on SaveWorkspace. Asking
        /// it first lets a caller choose the recoverFromAutoSave value to pass when opening.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        bool HasAutoSave(WorkspaceName workspace, ILibraryAccessContext context = null);

        /// <summary>
        /// Marked NoAuthorizationRequired, as is ImportWorkspaceFromMemory. Both take the display
        /// name typed as WorkspaceName and hand back a string, while RenameWorkspace takes its new
        /// display name as a plain string and also returns a string.
        /// </summary>
        [NoAuthorizationRequired]
        string CreateWorkspace(WorkspaceName workspaceDisplayName, ILibraryAccessContext context = null);

        /// <summary>
        /// recoverFromAutoSave has no default, so every caller has to pass it explicitly. The same
        /// holds for discardAutoSave on CloseWorkspace and autoSave on SaveWorkspace.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void OpenWorkspace(WorkspaceName workspace, bool recoverFromAutoSave, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void CloseWorkspace(WorkspaceName workspace, bool discardAutoSave, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SaveWorkspace(WorkspaceName workspace, bool autoSave, ILibraryAccessContext context = null);

        /// <summary>
        /// One of only two members that ask for Owner level rather than Write. RenameWorkspace is
        /// the other, while CloneWorkspace and every version member ask only for Write.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Owner)]
        void DeleteWorkspace(WorkspaceName workspace, ILibraryAccessContext context = null);

        /// <summary>
        /// CloneWorkspace returns void and takes the new name as a plain string, unlike
        /// CreateWorkspace and RenameWorkspace, which both return a string.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void CloneWorkspace(WorkspaceName workspace, string newName, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Owner)]
        string RenameWorkspace(WorkspaceName workspace, string newDisplayName, ILibraryAccessContext context = null);

        /// <summary>
        /// Versions are addressed by int in DeleteLaterVersion and SwitchVersion, while
        /// SaveNewVersion and DeleteCurrentVersion take no version number at all.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SaveNewVersion(WorkspaceName workspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void DeleteCurrentVersion(WorkspaceName workspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void DeleteLaterVersion(WorkspaceName workspace, int version, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SwitchVersion(WorkspaceName workspace, int version, ILibraryAccessContext context = null);

        /// <summary>
        /// Stream is IDisposable, and nothing in this signature says which side disposes the stream
        /// passed in. The same question applies to every member below that takes or returns a
        /// Stream.
        /// </summary>
        [NoAuthorizationRequired]
        string ImportWorkspaceFromMemory(WorkspaceName workspaceDisplayName, Stream stream, ILibraryAccessContext context = null);

        /// <summary>
        /// Returns a Stream to the caller. withImages has no default, so every call passes it
        /// explicitly.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        Stream ExportWorkspaceToMemory(WorkspaceName workspace, bool withImages, ILibraryAccessContext context = null);

        /// <summary>
        /// exportOption is a free-form string in both runtime exports. The file variant also takes
        /// exportWorkspaceName and returns nothing, while the memory variant returns a Stream.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ExportRuntimeWorkspaceToFile(WorkspaceName workspace, string exportWorkspaceName, string exportOption, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        Stream ExportRuntimeWorkspaceToMemory(WorkspaceName workspace, string exportOption, ILibraryAccessContext context = null);

        // artifact import/export
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ImportToolFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context = null);

        /// <summary>
        /// Tool data comes in memory and file pairs: the memory members move a Stream, while the
        /// file members take a fileName string. In ImportToolFromMemory the StreamName is called
        /// streamName and the data Stream is called stream, whereas here stream is the StreamName,
        /// so named arguments have to follow each signature's own spelling.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        Stream ExportToolToMemory(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ImportToolFromFile(WorkspaceName workspace, StreamName stream, ToolName tool, string fileName, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ExportToolToFile(WorkspaceName workspace, StreamName stream, ToolName tool, string fileName, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void MakeTargetCompatible(WorkspaceName workspace, StreamName stream, ToolName tool, DeploymentTarget target, ILibraryAccessContext context = null);

        /// <summary>
        /// Shares the exact parameter list of ImportToolFromMemory and
        /// ImportTrainingArtifactFromMemory, so the three differ only by method name. Passing data
        /// to the wrong one still compiles.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ImportTalmeVoModelFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ImportTrainingArtifactFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context = null);

        /// <summary>
        /// Counterpart of ImportTrainingArtifactFromMemory: it takes the same path arguments and
        /// returns the Stream instead of taking one.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        Stream ExportTrainingArtifactToMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, ILibraryAccessContext context = null);

        #endregion


        #region stream methods

        /// <summary>
        /// Stream members take a new name as a plain string and an existing stream as StreamName.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void AddStream(WorkspaceName workspace, string name, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RenameStream(WorkspaceName workspace, StreamName stream, string name, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void CloneStream(WorkspaceName workspace, StreamName stream, string name, ILibraryAccessContext context = null);

        /// <summary>
        /// MoveStream is the only stream member with a second WorkspaceName, for the destination.
        /// The attribute names only an access level, not which of the two workspaces it refers to.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void MoveStream(WorkspaceName workspace, StreamName stream, WorkspaceName targetWorkspace, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RemoveStream(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context = null);

        #endregion


        #region tool methods

        /// <summary>
        /// AddTool takes tool, parent and type all as plain strings, while the other tool members
        /// take an existing ToolName. MoveTool also takes its parent as a string.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void AddTool(WorkspaceName workspace, StreamName stream, string tool, string parent, string type, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RemoveTool(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void MoveTool(WorkspaceName workspace, StreamName stream, ToolName tool, string parent, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void CloneTool(WorkspaceName workspace, StreamName stream, ToolName tool, string cloneName, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RenameTool(WorkspaceName workspace, StreamName stream, ToolName tool, string name, ILibraryAccessContext context = null);

        /// <summary>
        /// Takes no parameter values, only the path to the tool.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void UpdateParameters(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// Only these two members carry NoOneAuthorized. cmd and arguments are free-form strings,
        /// and the result comes back as a string.
        /// </summary>
        [NoOneAuthorized]
        string ToolExecCommand(WorkspaceName workspace, StreamName stream, ToolName tool, string cmd, string arguments, ILibraryAccessContext context = null);

        /// <summary>
        /// Same arguments as ToolExecCommand; only the return type differs, a byte array instead of
        /// a string.
        /// </summary>
        [NoOneAuthorized]
        byte[] ToolExecCommandGetByte(WorkspaceName workspace, StreamName stream, ToolName tool, string cmd, string arguments, ILibraryAccessContext context = null);
        #endregion


        #region view methods

        /// <summary>
        /// ProcessDatabase takes a gpuList string, while UpdateDatabase has otherwise the same
        /// filter and path arguments and takes none.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ProcessDatabase(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string gpuList, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void UpdateDatabase(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void UpdateDatabaseLabels(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// Classes are named by plain strings in RenameClass, RemoveClass and SetClassColor. color
        /// is a string too, so its accepted format is set by the implementation, not by the type.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RenameClass(WorkspaceName workspace, StreamName stream, ToolName tool, string className, string newClassName, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RemoveClass(WorkspaceName workspace, StreamName stream, ToolName tool, string className, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SetClassColor(WorkspaceName workspace, StreamName stream, ToolName tool, string className, string color, ILibraryAccessContext context = null);

        /// <summary>
        /// SetBookmark and SetMemo both take a filter string rather than a single view key.
        /// bookmark is a required bool.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SetBookmark(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, bool bookmark, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SetMemo(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string memo, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RedLabelViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string className, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RedMeasureBaseline(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// Takes only a GPU list string and returns a string, with no workspace, stream, tool or
        /// context. The unload side, RedALUnloadEncoder, instead names the tool path and a single
        /// int gpu_index, and RedALLoadDecoder and RedALUnloadDecoder follow the same two shapes.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string RedALLoadEncoder(string gpu_list);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RedALUnloadEncoder(WorkspaceName workspace, StreamName stream, ToolName tool, int gpu_index);

        /// <summary>
        /// Works on one view_key and one gpu_index, and force is a required bool.
        /// RedALUnloadEncoding names the same view_key but takes no GPU index.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RedALEncoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, string format, int gpu_index, bool force);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RedALUnloadEncoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key);

        /// <summary>
        /// Labeled points come as a List&lt;uint&gt;, not as Point objects, together with a label
        /// IImage. RedALClearPrior takes the two flags clear_pos and clear_neg independently.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RedALUpdatePrior(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index, List<uint> labeled_points, IImage label_image);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RedALClearPrior(WorkspaceName workspace, StreamName stream, ToolName tool, int gpu_index, bool clear_pos, bool clear_neg);

        /// <summary>
        /// Returns a System.Tuple whose Item1 is a list of images and whose Item2 is a
        /// List&lt;uint&gt;, the same form that RedALUpdatePrior accepts for labeled_points.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        System.Tuple<List<IImage>, List<uint>> SuggestedLabel(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string RedALLoadDecoder(string gpu_list);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RedALUnloadDecoder(WorkspaceName workspace, StreamName stream, ToolName tool, int gpu_index);

        // point prompt decoding
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        List<IImage> PointDecoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index, List<uint> labeled_points, IImage previous_logit_image);

        // box prompt decoding
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        List<IImage> BoxDecoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index, List<Rect> bound_box, IImage previous_logit_image);

        /// <summary>
        /// filters and sort are strings and ascend is a bool with no default. The result comes back
        /// as a single string, as does GetDatabaseSummary, whose options string is also free-form.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string ListDatabase(WorkspaceName workspace, StreamName stream, ToolName tool, string filters, string sort, bool ascend, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GetDatabaseSummary(WorkspaceName workspace, StreamName stream, ToolName tool, string options, ILibraryAccessContext context = null);

        /// <summary>
        /// trainingArtifactKey defaults to an empty string. C# copies default values into each call
        /// site at build time, so changing this default later only reaches callers that are
        /// rebuilt.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void Train(WorkspaceName workspace, StreamName stream, ToolName tool, string gpus, string trainingArtifactKey = "", ILibraryAccessContext context = null);

        /// <summary>
        /// Interrupt, Wait, WaitOnTask, GetStatus and Reset take the same workspace, stream and
        /// tool path as Train and no run identifier. The tool path is the only handle they receive.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void Interrupt(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void Wait(WorkspaceName workspace, StreamName stream, ToolName tool, uint timeout, ILibraryAccessContext context = null); // == 0 : infinity and != 0 : timeout

        /// <summary>
        /// Differs from Wait only by the ToolTask argument.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void WaitOnTask(WorkspaceName workspace, StreamName stream, ToolName tool, ToolTask task, uint timeout, ILibraryAccessContext context = null); // == 0 : infinity and != 0 : timeout

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GetStatus(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void Reset(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// what is a plain int with no enum type, so the accepted values are fixed only by the
        /// implementation.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ClearViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, int what, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ClearValidationSet(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// count is a double rather than an integer. SelectValidationSet takes the same filter and
        /// count pair.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SelectTrainingSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, double count, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SelectValidationSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, double count, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void AcceptViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context = null);

        /// <summary>
        /// SetViewTrain and SetViewValidation take an int, not a bool, for their flag, while
        /// SetViewGroup takes a group name string.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SetViewTrain(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, int train, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SetViewValidation(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, int validation, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SetViewGroup(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string group, ILibraryAccessContext context = null);

        /// <summary>
        /// ViewSetMask is keyed by a filter string while ViewGetMask takes a single view string, so
        /// the set and get members are keyed differently.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ViewSetMask(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, IImage mask, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        IImage ViewGetMask(WorkspaceName workspace, StreamName stream, ToolName tool, string view, ILibraryAccessContext context = null);

        /// <summary>
        /// A feature is given by posx, posy, angle, width and height as doubles plus a string id,
        /// at an int index within the view. BlueRemoveFeature takes an index together with a
        /// labeled flag.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void BlueSetFeature(WorkspaceName workspace, StreamName stream, ToolName tool, string view, int index, string id, double posx, double posy, double angle, double width, double height, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void BlueRemoveFeature(WorkspaceName workspace, StreamName stream, ToolName tool, string view, bool labeled, int index, ILibraryAccessContext context = null);

        /// <summary>
        /// Regions can be set as a whole IImage per class here, or added one polygon at a time with
        /// RedAddRegion. RedAddRegion takes the outer ring as a List&lt;Point&gt; and the inner
        /// rings as a list of such lists.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RedSetRegionImage(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string class_name, IImage regions, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        IImage RedGetRegionImage(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string class_name, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RedAddRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string class_name, List<Point> outer, List<List<Point>> inners, ILibraryAccessContext context = null);

        /// <summary>
        /// Takes the same labeled flag and int index pair as BlueRemoveFeature, and no class name.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RedRemoveRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string view, bool labeled, int index, ILibraryAccessContext context = null);

        /// <summary>
        /// extractFromFilename is required, and the tag string is passed whichever value it has.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void GreenTagViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string tag, bool extractFromFilename, ILibraryAccessContext context = null);

        /// <summary>
        /// Sample sets and product sets have parallel members, but they differ.
        /// RemoveSamplesFromProductSet takes no set name, unlike RemoveSamplesFromSet, and both
        /// color setters take a StreamName but no ToolName.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void AddSamplesToSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string set, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RemoveSamplesFromSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string set, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ChangeSetColor(WorkspaceName workspace, StreamName stream, string setName, string color, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void AddSamplesToProductSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string set, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RemoveSamplesFromProductSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ChangeProductSetColor(WorkspaceName workspace, StreamName stream, string setName, string color, ILibraryAccessContext context = null);

        /// <summary>
        /// Product sets are the only sets with a rename member here. Unlike ChangeProductSetColor,
        /// it takes a ToolName.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RenameProductSet(WorkspaceName workspace, StreamName stream, ToolName tool, string oldSet, string newSet, ILibraryAccessContext context = null);

        /// <summary>
        /// XML with the tool's product sets ("product_set" elements); productSet "" lists all.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GetProductVariantSetInfo(WorkspaceName workspace, StreamName stream, ToolName tool, string productSet, ILibraryAccessContext context = null);

        /// <summary>
        /// XML of the polygons where the view's heat map exceeds threshold.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GreenHeatmapToPolygons(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, double threshold, ILibraryAccessContext context = null);

        /// <summary>
        /// Labels redTool's regions from tool's heat maps; allowedTags is newline separated.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void GreenHeatmapToLabels(WorkspaceName workspace, StreamName stream, ToolName tool, string redTool, double threshold, string allowedTags, ILibraryAccessContext context = null);

        /// <summary>
        /// Makes the views that match filter the tool's similarity references.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void GreenDatabaseSetSimilarityReferenceViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context = null);

        /// <summary>
        /// Starts training the similarity model on the similarity references; it runs as the Training task.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void GreenTrainSimilarityModel(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// RemoveImages and RenameImages select images by filter. RenameImages also takes a prefix
        /// and a uint mode that no enum types.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RemoveImages(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RenameImages(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string prefix, uint mode, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GetMarking(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string options, ILibraryAccessContext context = null);

        /// <summary>
        /// The six matrix doubles are declared in the order m00, m10, m01, m11, m02, m12, which is
        /// not the order the indices would sort in, so positional callers have to follow the
        /// signature exactly.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void MarkingAddView(WorkspaceName workspace, StreamName stream, ToolName tool, string filename, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, ILibraryAccessContext context = null);

        /// <summary>
        /// RoiPreview returns a string for one view, while RoiApplyPreview and RoiDiscardPreview
        /// take only the tool path.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string RoiPreview(WorkspaceName workspace, StreamName stream, ToolName tool, string view, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RoiApplyPreview(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RoiDiscardPreview(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        IImage RoiGetMask(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// One of the members with no context parameter. It takes a regex string for sample names
        /// and an int frameWindow.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void StreamSetSampleMode(WorkspaceName workspace, StreamName stream, string sampleNameRegex, int frameWindow);

        /// <summary>
        /// StreamAddImage takes an IImage and StreamAddEncodedImage takes a Stream of encoded data.
        /// Both also take a fileName and return a string.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string StreamAddImage(WorkspaceName workspace, StreamName stream, IImage image, string fileName, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string StreamAddEncodedImage(WorkspaceName workspace, StreamName stream, Stream imageData, string fileName, ILibraryAccessContext context = null);

        /// <summary>
        /// Images are read by name at stream level and by view at tool level. Both members take a
        /// format string and a uint width.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        IImage StreamGetImage(WorkspaceName workspace, StreamName stream, string name, string format, uint width, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        IImage ToolGetImage(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string format, uint width, ILibraryAccessContext context = null);

        /// <summary>
        /// Marked Obsolete, so each call site draws a build warning. Its width comes before
        /// options, whereas ToolGetImage puts format before width.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        [Obsolete("will be removed in next release")]
        IImage ToolGetOverlay(WorkspaceName workspace, StreamName stream, ToolName tool, string view, uint width, string options, ILibraryAccessContext context = null);

        /// <summary>
        /// Reads from a caller-supplied Stream alone, with no workspace, and needs no
        /// authorization.
        /// </summary>
        [NoAuthorizationRequired]
        string GetTrainedModelInfo(Stream stream, ILibraryAccessContext context = null);

        /// <summary>
        /// Takes a full workspace, stream and tool path plus num_classes as an int and returns
        /// void. Unlike the other path-taking members, it is marked NoAuthorizationRequired.
        /// </summary>
        [NoAuthorizationRequired]
        void CalculateMaxBufferSize(WorkspaceName workspace, StreamName stream, ToolName tool, int num_classes, ILibraryAccessContext context = null);

        /// <summary>
        /// Takes the same is_realtime and last_idx pair as HPOGetTrainInfo, and both return a
        /// string.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string GetLossGraphData(WorkspaceName workspace, StreamName stream, ToolName tool, bool is_realtime, uint last_idx, ILibraryAccessContext context = null);

        /// <summary>
        /// RestoreLossGraphData and ClearBackupLossGraphData take only the tool path.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void RestoreLossGraphData(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ClearBackupLossGraphData(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// Takes the tool data as a Stream beside the tool path and returns a string.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        string ValidateTool(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream toolStream, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void UpdateLabeledTags(WorkspaceName workspace, StreamName streamName, ToolName tool, ILibraryAccessContext context = null);

        // Supervised and Anomaly Detection
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void LabelChecker(WorkspaceName workspace, StreamName stream, ToolName tool, string gpuDevices, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ClearUncertainty(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void UpdateUnknownViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context = null);

        /// <summary>
        /// Samples are addressed by an int index within the stream, not by name, and no tool is
        /// named.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void SetSampleTitle(WorkspaceName workspace, StreamName stream, int sampleIndex, string sampleTitle, ILibraryAccessContext context = null);
        #endregion
        #region artifact export
        #region tool export
        /// <summary>
        /// artifactType is a uint with no enum type, and the destination is a fileName string.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void ExportDLArtifact(WorkspaceName workspace, StreamName stream, ToolName tool, uint artifactType, string fileName, ILibraryAccessContext context = null);
        #endregion
        #endregion

        #region Hyper Parameter Optimzaion function

        /// <summary>
        /// HPOTrain carries top_k, stop_score and timeout plus a gpuDevices string, the same
        /// spelling LabelChecker uses, whereas Train names its GPU argument gpus.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
		void HPOTrain(WorkspaceName workspace, StreamName stream, ToolName tool, uint top_k, double stop_score, uint timeout, string gpuDevices, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
		void HPOWait(WorkspaceName workspace, StreamName stream, ToolName tool, uint timeout, ILibraryAccessContext context = null); // == 0 : infinity and != 0 : timeout

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
		void HPOStop(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// HPOStop, HPOPause and HPOResume take only the tool path.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
		void HPOPause(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
		void HPOResume(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null);

        /// <summary>
        /// Unlike HPOSetParam, which takes the value as a string, this takes a raw IntPtr and
        /// returns void. The signature gives no size for the memory behind val, so caller and
        /// implementation have to agree on it for each parameter name.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
		void HPOGetParam(WorkspaceName workspace, StreamName stream, ToolName tool, string parameter, System.IntPtr val, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
		void HPOSetParam(WorkspaceName workspace, StreamName stream, ToolName tool, string parameter, string val, ILibraryAccessContext context = null);

        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
		string HPOGetTrainInfo(WorkspaceName workspace, StreamName stream, ToolName tool,  bool is_realtime, uint last_idx, ILibraryAccessContext context = null);

        #endregion

        #region TensorRT functions

        /// <summary>
        /// The context parameter here is spelled contect, so a named argument has to use that
        /// spelling. batch_size defaults to 1, and like every default it is copied into call sites
        /// at build time.
        /// </summary>
        [AuthorizeWorkspaceAccess(WorkspaceAccessLevel.Write)]
        void OptimizeTensorRT(WorkspaceName workspace,
			StreamName stream,
			ToolName tool,
			TensorRTMode mode,
			int gpuIndex,
			int width,
			int height,
			int batch_size = 1,
			ILibraryAccessContext contect = null);
        #endregion
    }
}
