/*
 * Implements training-side library operations by forwarding each one to the inherited
 * libraryAccessRequester through a single MakeRequest call, with no local work. Every call sends
 * three things: the isTraining flag, the reflection descriptor of the running method from
 * MethodBase.GetCurrentMethod(), and the method's arguments packed into an object array in
 * signature order. No method here validates, caches, reads or transforms its arguments, and the
 * class holds no state between calls, so any required order of operations is enforced by whatever
 * answers the request. Results come straight from MakeRequest and are converted to each method's
 * declared type. Five calls add a TimeSpan: workspace export and import allow ten hours, Wait and
 * WaitOnTask derive one from their timeout, and GetStatus uses 120 seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using BeldeVia.Remote.Client;

namespace BeldeVia.Training.Remote.Client
{
    using Stream = System.IO.Stream;

    /// <summary>
    /// The base type is written with its full name because, inside this namespace, the simple name
    /// LibraryAccess resolves to this class itself. Every ILibraryAccess member below is an
    /// explicit implementation, so it can be reached only through an ILibraryAccess reference and
    /// not through a variable typed as this class. The inherited libraryAccessRequester and
    /// isTraining are read on every call.
    /// </summary>
    public class LibraryAccess : BeldeVia.Remote.Client.LibraryAccess, ILibraryAccess
    {
        /// <summary>
        /// Chains to the parameterless base constructor and adds nothing; this constructor assigns
        /// neither libraryAccessRequester nor isTraining. Writing base() explicitly behaves the
        /// same as omitting it.
        /// </summary>
        public LibraryAccess() : base()
        {
        }

        /// <summary>
        /// Fixed at true for this class; because it is virtual, a subclass can override it to
        /// return false. Nothing in this class reads it.
        /// </summary>
        public virtual bool UseCaching => true;

        /// <summary>
        /// Each method below follows one pattern: it builds an object array from its parameters in
        /// signature order and hands it to MakeRequest, together with isTraining and the descriptor
        /// of the running method. The descriptor is taken by reflection at run time, so renaming a
        /// method or reordering its parameters changes what reaches the requester, even though the
        /// call line itself stays identical.
        /// </summary>
        void ILibraryAccess.SaveWorkspace(WorkspaceName workspace, bool autoSave, ILibraryAccessContext context)
        {
            // GetCurrentMethod() yields the descriptor of this explicit implementation, so the
            // same line pasted into another method sends that other method's identity. The array
            // must therefore be kept in step with this method's own parameter list, with context
            // as the last element.
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, autoSave, context });
        }

        void ILibraryAccess.DeleteWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        void ILibraryAccess.CloneWorkspace(WorkspaceName workspace, string newName, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, newName, context });
        }

        /// <summary>
        /// One of the few workspace operations with a result: whatever MakeRequest returns is
        /// handed back as the string result, so it must convert to string.
        /// </summary>
        string ILibraryAccess.RenameWorkspace(WorkspaceName workspace, string newDisplayName, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, newDisplayName, context });
        }

        void ILibraryAccess.SaveNewVersion(WorkspaceName workspace, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        void ILibraryAccess.DeleteCurrentVersion(WorkspaceName workspace, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        void ILibraryAccess.DeleteLaterVersion(WorkspaceName workspace, int version, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, version, context });
        }

        void ILibraryAccess.SwitchVersion(WorkspaceName workspace, int version, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, version, context });
        }

        void ILibraryAccess.CloseWorkspace(WorkspaceName workspace, bool discardAutoSave, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, discardAutoSave, context });
        }

        /// <summary>
        /// Passes TimeSpan.FromHours(10), which is 36,000 seconds, as the extra MakeRequest
        /// argument. This is far longer than the 120 seconds GetStatus gets. The withImages flag is
        /// forwarded as is, and the returned Stream comes straight from the requester.
        /// </summary>
        Stream ILibraryAccess.ExportWorkspaceToMemory(WorkspaceName workspace, bool withImages, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, withImages, context }, TimeSpan.FromHours(10));
        }

        /// <summary>
        /// Forwards the export name and the exportOption string untouched and returns nothing.
        /// Unlike the two workspace-wide memory transfers, neither runtime export variant passes a
        /// TimeSpan.
        /// </summary>
        void ILibraryAccess.ExportRuntimeWorkspaceToFile(WorkspaceName workspace, string exportWorkspaceName, string exportOption, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, exportWorkspaceName, exportOption, context });
        }

        Stream ILibraryAccess.ExportRuntimeWorkspaceToMemory(WorkspaceName workspace, string exportOption, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, exportOption, context });
        }

        /// <summary>
        /// The caller's Stream object is placed into the array by reference. This method does not
        /// read, rewind or dispose it, so its position and lifetime stay with the caller.
        /// </summary>
        void ILibraryAccess.ImportToolFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, streamName, tool, stream, context });
        }

        /// <summary>
        /// ExportToolToMemory and ExportTrainingArtifactToMemory build identical four-element
        /// arrays. Only the reflected method identity tells the requester which export is meant.
        /// </summary>
        Stream ILibraryAccess.ExportToolToMemory(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        void ILibraryAccess.ImportTalmeVoModelFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, streamName, tool, stream, context });
        }

        /// <summary>
        /// Same five-argument shape as ImportToolFromMemory and ImportTalmeVoModelFromMemory. The
        /// three imports differ only in the reflected method identity, since the arrays they send
        /// are built identically.
        /// </summary>
        void ILibraryAccess.ImportTrainingArtifactFromMemory(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream stream, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, streamName, tool, stream, context });
        }

        Stream ILibraryAccess.ExportTrainingArtifactToMemory(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// AddStream takes a plain string name, while the stream methods after it take a StreamName
        /// for the existing stream plus a string for any new name. Nothing here checks for empty or
        /// repeated names.
        /// </summary>
        void ILibraryAccess.AddStream(WorkspaceName workspace, string name, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, name, context });
        }

        void ILibraryAccess.RenameStream(WorkspaceName workspace, StreamName stream, string name, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, name, context });
        }

        void ILibraryAccess.CloneStream(WorkspaceName workspace, StreamName stream, string name, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, name, context });
        }

        /// <summary>
        /// MoveStream is the one call here that names two workspaces: the source goes first in the
        /// array and targetWorkspace third, matching the parameter order.
        /// </summary>
        void ILibraryAccess.MoveStream(WorkspaceName workspace, StreamName stream, WorkspaceName targetWorkspace, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, targetWorkspace, context });
        }

        void ILibraryAccess.RemoveStream(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, context });
        }

        /// <summary>
        /// Here tool, parent and type are plain strings rather than ToolName values. All three go
        /// out exactly as given, so a null or empty parent is sent unchanged.
        /// </summary>
        void ILibraryAccess.AddTool(WorkspaceName workspace, StreamName stream, string tool, string parent, string type, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, parent, type, context });
        }

        void ILibraryAccess.RemoveTool(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// MoveTool takes the new parent as a string while the tool being moved is a ToolName; the
        /// two are sent third and fourth in that order.
        /// </summary>
        void ILibraryAccess.MoveTool(WorkspaceName workspace, StreamName stream, ToolName tool, string parent, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, parent, context });
        }

        void ILibraryAccess.CloneTool(WorkspaceName workspace, StreamName stream, ToolName tool, string cloneName, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, cloneName, context });
        }

        void ILibraryAccess.RenameTool(WorkspaceName workspace, StreamName stream, ToolName tool, string name, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, name, context });
        }

        /// <summary>
        /// Sends only the four addressing arguments; no parameter values travel with this request.
        /// </summary>
        void ILibraryAccess.UpdateParameters(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// ToolExecCommand and ToolExecCommandGetByte send identical arrays of workspace, stream,
        /// tool, cmd, arguments and context. Only the reflected identity and the declared return
        /// type, string versus byte[], differ, and MakeRequest's result must convert to that type.
        /// </summary>
        string ILibraryAccess.ToolExecCommand(WorkspaceName workspace, StreamName stream, ToolName tool, string cmd, string arguments, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, cmd, arguments, context });
        }

        byte[] ILibraryAccess.ToolExecCommandGetByte(WorkspaceName workspace, StreamName stream, ToolName tool, string cmd, string arguments, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, cmd, arguments, context });
        }

        /// <summary>
        /// gpuList is forwarded as a raw string; the GPU selection is not parsed or checked on this
        /// side.
        /// </summary>
        void ILibraryAccess.ProcessDatabase(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string gpuList, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, gpuList, context });
        }

        void ILibraryAccess.UpdateDatabase(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, context });
        }

        void ILibraryAccess.UpdateDatabaseLabels(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// className and newClassName are both strings, so swapping them would compile and still
        /// send; their order in the array must match the parameter order by hand.
        /// </summary>
        void ILibraryAccess.RenameClass(WorkspaceName workspace, StreamName stream, ToolName tool, string className, string newClassName, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, className, newClassName, context });
        }

        void ILibraryAccess.RemoveClass(WorkspaceName workspace, StreamName stream, ToolName tool, string className, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, className, context });
        }

        void ILibraryAccess.SetClassColor(WorkspaceName workspace, StreamName stream, ToolName tool, string className, string color, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, className, color, context });
        }

        /// <summary>
        /// The bookmark flag is sent after the filter, so a single call sets or clears the flag on
        /// every view the filter selects, as interpreted by the receiving side.
        /// </summary>
        void ILibraryAccess.SetBookmark(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, bool bookmark, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, bookmark, context });
        }

        void ILibraryAccess.SetMemo(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string memo, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, memo, context });
        }

        void ILibraryAccess.RedLabelViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string className, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, className, context });
        }

        void ILibraryAccess.RedMeasureBaseline(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// Takes no ILibraryAccessContext, so the array holds only gpu_list. The same omission
        /// holds for all RedAL methods, PointDecoding, BoxDecoding, SuggestedLabel and
        /// StreamSetSampleMode: twelve calls in all send no per-call context.
        /// </summary>
        string ILibraryAccess.RedALLoadEncoder(string gpu_list)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { gpu_list });
        }

        void ILibraryAccess.RedALUnloadEncoder(WorkspaceName workspace, StreamName stream, ToolName tool, int gpu_index)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, gpu_index });
        }

        /// <summary>
        /// The seven elements keep view_key, format, gpu_index and force after the three addressing
        /// names. No context is appended, so force is the last element.
        /// </summary>
        void ILibraryAccess.RedALEncoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, string format, int gpu_index, bool force)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view_key, format, gpu_index, force });
        }

        string ILibraryAccess.RedALLoadDecoder(string gpu_list)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { gpu_list });
        }

        void ILibraryAccess.RedALUnloadDecoder(WorkspaceName workspace, StreamName stream, ToolName tool, int gpu_index)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, gpu_index });
        }

        /// <summary>
        /// labeled_points and previous_logit_image go into the array as object references. The
        /// result is whatever MakeRequest yields, converted to List&lt;IImage&gt;.
        /// </summary>
        List<IImage> ILibraryAccess.PointDecoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index, List<uint> labeled_points, IImage previous_logit_image)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view_key, gpu_index, labeled_points, previous_logit_image });
        }

        /// <summary>
        /// Differs from PointDecoding only in sending bound_box, a List&lt;Rect&gt;, in place of
        /// labeled_points; the array positions are otherwise the same.
        /// </summary>
        List<IImage> ILibraryAccess.BoxDecoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index, List<Rect> bound_box, IImage previous_logit_image)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view_key, gpu_index, bound_box, previous_logit_image });
        }

        /// <summary>
        /// sort is a free-form string and ascend a bool that travels sixth. The listing comes back
        /// as a string, with no parsing done here.
        /// </summary>
        string ILibraryAccess.ListDatabase(WorkspaceName workspace, StreamName stream, ToolName tool, string filters, string sort, bool ascend, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filters, sort, ascend, context });
        }

        string ILibraryAccess.GetDatabaseSummary(WorkspaceName workspace, StreamName stream, ToolName tool, string options, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, options, context });
        }

        /// <summary>
        /// gpus and trainingArtifactKey are plain strings forwarded without checks. This call
        /// passes no TimeSpan, so waiting for training is left to Wait or WaitOnTask.
        /// </summary>
        void ILibraryAccess.Train(WorkspaceName workspace, StreamName stream, ToolName tool, string gpus, string trainingArtifactKey, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, gpus, trainingArtifactKey, context });
        }

        void ILibraryAccess.Interrupt(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// The request limit scales with timeout as 10 * timeout milliseconds, so timeout 500
        /// allows 5,000 ms. The product is computed in uint arithmetic before FromMilliseconds
        /// converts it, and a timeout of 0 gives TimeSpan.Zero.
        /// </summary>
        void ILibraryAccess.Wait(WorkspaceName workspace, StreamName stream, ToolName tool, uint timeout, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, timeout, context }, TimeSpan.FromMilliseconds(10 * timeout));
        }

        /// <summary>
        /// Same limit formula as Wait: timeout 3,000 allows 30,000 ms, or 30 seconds. The ToolTask
        /// value is sent between tool and timeout.
        /// </summary>
        void ILibraryAccess.WaitOnTask(WorkspaceName workspace, StreamName stream, ToolName tool, ToolTask task, uint timeout, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, task, timeout, context }, TimeSpan.FromMilliseconds(10 * timeout));
        }

        /// <summary>
        /// The limit is fixed at 120 seconds through the named overriddenTimespan argument,
        /// whatever timeout a concurrent Wait uses. The status comes back as a string.
        /// </summary>
        string ILibraryAccess.GetStatus(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context }, overriddenTimespan: TimeSpan.FromSeconds(120));
        }

        void ILibraryAccess.Reset(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// what is an int this method does not interpret; it travels fifth, between filter and
        /// context.
        /// </summary>
        void ILibraryAccess.ClearViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, int what, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, what, context });
        }

        void ILibraryAccess.ClearValidationSet(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// count is a double rather than an int and is forwarded without range checks.
        /// SelectTrainingSet and SelectValidationSet send identically shaped arrays that differ
        /// only in the reflected method.
        /// </summary>
        void ILibraryAccess.SelectTrainingSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, double count, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, count, context });
        }

        void ILibraryAccess.SelectValidationSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, double count, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, count, context });
        }

        void ILibraryAccess.AcceptViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, context });
        }

        /// <summary>
        /// train is an int, not a bool, and is sent as is. SetViewValidation mirrors this with its
        /// validation int.
        /// </summary>
        void ILibraryAccess.SetViewTrain(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, int train, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, train, context });
        }

        void ILibraryAccess.SetViewValidation(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, int validation, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, validation, context });
        }

        void ILibraryAccess.SetViewGroup(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string group, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, group, context });
        }

        /// <summary>
        /// The twelve-element array sends view, index and id, then posx, posy, angle, width and
        /// height. Those five are all double, so a swap would compile and still send; keep the
        /// order matched by hand.
        /// </summary>
        void ILibraryAccess.BlueSetFeature(WorkspaceName workspace, StreamName stream, ToolName tool, string view, int index, string id, double posx, double posy, double angle, double width, double height, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view, index, id, posx, posy, angle, width, height, context });
        }

        /// <summary>
        /// labeled and index together pick the feature to remove. RedRemoveRegion sends the same
        /// pair in the same positions.
        /// </summary>
        void ILibraryAccess.BlueRemoveFeature(WorkspaceName workspace, StreamName stream, ToolName tool, string view, bool labeled, int index, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view, labeled, index, context });
        }

        /// <summary>
        /// extractFromFilename is sent after tag as its own flag; the choice between tag and file
        /// name is not made here.
        /// </summary>
        void ILibraryAccess.GreenTagViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string tag, bool extractFromFilename, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, tag, extractFromFilename, context });
        }

        void ILibraryAccess.RemoveImages(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, context });
        }

        /// <summary>
        /// prefix and the uint mode are forwarded together; no renaming rule is applied on this
        /// side.
        /// </summary>
        void ILibraryAccess.RenameImages(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string prefix, uint mode, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, prefix, mode, context });
        }

        void ILibraryAccess.AddSamplesToSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string set, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, set, context });
        }

        void ILibraryAccess.RemoveSamplesFromSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string set, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, set, context });
        }

        /// <summary>
        /// Sets are addressed by workspace, stream and setName only, with no ToolName. color is a
        /// free-form string; ChangeProductSetColor has the same shape.
        /// </summary>
        void ILibraryAccess.ChangeSetColor(WorkspaceName workspace, StreamName stream, string setName, string color, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, setName, color, context });
        }

        string ILibraryAccess.GetMarking(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string options, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view, options, context });
        }

        /// <summary>
        /// RoiPreview returns a string, while RoiApplyPreview and RoiDiscardPreview send just the
        /// addressing names and context. This class keeps no record of a pending preview between
        /// those calls.
        /// </summary>
        string ILibraryAccess.RoiPreview(WorkspaceName workspace, StreamName stream, ToolName tool, string view, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view, context });
        }

        void ILibraryAccess.RoiApplyPreview(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        void ILibraryAccess.RoiDiscardPreview(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// The bool result is MakeRequest's value converted to bool. OpenWorkspace's
        /// recoverFromAutoSave flag is sent separately and does not consult this answer.
        /// </summary>
        bool ILibraryAccess.HasAutoSave(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        /// <summary>
        /// Returns the string MakeRequest yields for the new workspace; the WorkspaceName passed in
        /// is sent unchanged.
        /// </summary>
        string ILibraryAccess.CreateWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        void ILibraryAccess.OpenWorkspace(WorkspaceName workspace, bool recoverFromAutoSave, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, recoverFromAutoSave, context });
        }

        /// <summary>
        /// Gets the same ten-hour limit as ExportWorkspaceToMemory; these are the only two calls
        /// here with a fixed limit in hours. The stream is passed by reference and is not consumed
        /// in this method.
        /// </summary>
        string ILibraryAccess.ImportWorkspaceFromMemory(WorkspaceName name, Stream stream, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { name, stream, context }, TimeSpan.FromHours(10));
        }

        /// <summary>
        /// The regions image is placed in the array as an object reference next to class_name.
        /// RedGetRegionImage reads back with the same view and class_name pair.
        /// </summary>
        void ILibraryAccess.RedSetRegionImage(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string class_name, IImage regions, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view, class_name, regions, context });
        }

        /// <summary>
        /// ViewSetMask addresses views by filter, while ViewGetMask takes a single view string; the
        /// two are not symmetric in what they select.
        /// </summary>
        void ILibraryAccess.ViewSetMask(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, IImage mask, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, mask, context });
        }

        IImage ILibraryAccess.ViewGetMask(WorkspaceName workspace, StreamName stream, ToolName tool, string view, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view, context });
        }

        IImage ILibraryAccess.RedGetRegionImage(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string class_name, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view, class_name, context });
        }

        /// <summary>
        /// outer is a single list of points and inners a list of point lists, both sent as list
        /// objects. No closing, ordering or emptiness check is applied to the points here.
        /// </summary>
        void ILibraryAccess.RedAddRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string class_name, List<Point> outer, List<List<Point>> inners, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view, class_name, outer, inners, context });
        }

        void ILibraryAccess.RedRemoveRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string view, bool labeled, int index, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view, labeled, index, context });
        }

        IImage ILibraryAccess.RoiGetMask(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// sampleNameRegex is forwarded as a string and not compiled here, so a malformed pattern
        /// is not caught on this side. frameWindow is an int, and no context is sent.
        /// </summary>
        void ILibraryAccess.StreamSetSampleMode(WorkspaceName workspace, StreamName stream, string sampleNameRegex, int frameWindow)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, sampleNameRegex, frameWindow });
        }

        /// <summary>
        /// StreamAddImage takes a decoded IImage, while StreamAddEncodedImage takes encoded image
        /// data as a Stream. Both return a string from MakeRequest.
        /// </summary>
        string ILibraryAccess.StreamAddImage(WorkspaceName workspace, StreamName stream, IImage image, string fileName, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, image, fileName, context });
        }

        string ILibraryAccess.StreamAddEncodedImage(WorkspaceName workspace, StreamName stream, Stream imageData, string fileName, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, imageData, fileName, context });
        }

        /// <summary>
        /// width is a uint, so negative sizes cannot be expressed. format and width are sent in
        /// that order, unlike ToolGetOverlay, which sends width before options.
        /// </summary>
        IImage ILibraryAccess.StreamGetImage(WorkspaceName workspace, StreamName stream, string name, string format, uint width, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, name, format, width, context });
        }

        IImage ILibraryAccess.ToolGetImage(WorkspaceName workspace, StreamName stream, ToolName tool, string view, string format, uint width, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view, format, width, context });
        }

        IImage ILibraryAccess.ToolGetOverlay(WorkspaceName workspace, StreamName stream, ToolName tool, string view, uint width, string options, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view, width, options, context });
        }

        /// <summary>
        /// The six doubles are sent as m00, m10, m01, m11, m02, m12, with the second digit changing
        /// slowest. All share the type double, so a misordering compiles silently; width and height
        /// precede them as uints.
        /// </summary>
        void ILibraryAccess.MarkingAddView(WorkspaceName workspace, StreamName stream, ToolName tool, string filename, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filename, width, height, m00, m10, m01, m11, m02, m12, context });
        }

        /// <summary>
        /// TryLock, Unlock and IsLocked each make a fresh request, and no lock state is kept here.
        /// IsLocked therefore reflects only what the requester answers at that moment.
        /// </summary>
        bool ILibraryAccess.TryLock(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        bool ILibraryAccess.Unlock(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        bool ILibraryAccess.IsLocked(WorkspaceName workspace, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, context });
        }

        /// <summary>
        /// Apart from RedALLoadEncoder and RedALLoadDecoder, this is the only call without a
        /// WorkspaceName; the array holds just the stream and context.
        /// </summary>
        string ILibraryAccess.GetTrainedModelInfo(Stream stream, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { stream, context });
        }

        void ILibraryAccess.CalculateMaxBufferSize(WorkspaceName workspace, StreamName stream, ToolName tool, int num_classes, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, num_classes, context });
        }

        /// <summary>
        /// GetLossGraphData and HPOGetTrainInfo send the same shape: is_realtime as bool, then
        /// last_idx as uint. The string result is returned unparsed.
        /// </summary>
        string ILibraryAccess.GetLossGraphData(WorkspaceName workspace, StreamName stream, ToolName tool, bool is_realtime, uint last_idx, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, is_realtime, last_idx, context });
        }

        /// <summary>
        /// RestoreLossGraphData and ClearBackupLossGraphData send identical four-element arrays,
        /// told apart only by the reflected method.
        /// </summary>
        void ILibraryAccess.RestoreLossGraphData(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        void ILibraryAccess.ClearBackupLossGraphData(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        string ILibraryAccess.ValidateTool(WorkspaceName workspace, StreamName streamName, ToolName tool, Stream toolStream, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, streamName, tool, toolStream, context });
        }

        void ILibraryAccess.UpdateLabeledTags(WorkspaceName workspace, StreamName streamName, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, streamName, tool, context });
        }

        void ILibraryAccess.LabelChecker(WorkspaceName workspace, StreamName stream, ToolName tool, string gpuDevices, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, gpuDevices, context });
        }

        void ILibraryAccess.ClearUncertainty(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, context });
        }

        void ILibraryAccess.UpdateUnknownViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, context });
        }

        void ILibraryAccess.SetSampleTitle(WorkspaceName workspace, StreamName stream, int sampleIndex, string sampleTitle, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, sampleIndex, sampleTitle, context });
        }

        /// <summary>
        /// artifactType is a uint, not an enum, and fileName is a plain string; neither is checked
        /// here.
        /// </summary>
        void ILibraryAccess.ExportDLArtifact(WorkspaceName workspace, StreamName stream, ToolName tool, uint artifactType, string fileName, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, artifactType, fileName, context });
        }

        /// <summary>
        /// timeout travels only as an array element; unlike Wait, no request limit is derived from
        /// it. top_k, stop_score and gpuDevices are sent between tool and timeout in that order.
        /// </summary>
        void ILibraryAccess.HPOTrain(WorkspaceName workspace, StreamName stream, ToolName tool, uint top_k, double stop_score, uint timeout, string gpuDevices, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, top_k, stop_score, timeout, gpuDevices, context });
        }

        /// <summary>
        /// HPOWait also takes a timeout but passes no TimeSpan to MakeRequest, so the value reaches
        /// the requester only as an argument.
        /// </summary>
        void ILibraryAccess.HPOWait(WorkspaceName workspace, StreamName stream, ToolName tool, uint timeout, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, timeout, context });
        }

        void ILibraryAccess.HPOStop(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context }); ;
        }

        void ILibraryAccess.HPOPause(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        void ILibraryAccess.HPOResume(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// val is an IntPtr, boxed into the array like any other struct argument. This method
        /// neither reads nor writes through it.
        /// </summary>
        void ILibraryAccess.HPOGetParam(WorkspaceName workspace, StreamName stream, ToolName tool, string parameter, IntPtr val, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, parameter, val, context });
        }

        /// <summary>
        /// Here val is a string, unlike the IntPtr in HPOGetParam, so the two calls with the same
        /// name pattern send different types in the fifth position.
        /// </summary>
        void ILibraryAccess.HPOSetParam(WorkspaceName workspace, StreamName stream, ToolName tool, string parameter, string val, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, parameter, val, context });
        }

        string ILibraryAccess.HPOGetTrainInfo(WorkspaceName workspace, StreamName stream, ToolName tool, bool is_realtime, uint last_idx, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, is_realtime, last_idx, context });
        }

        void ILibraryAccess.RedALUnloadEncoding(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view_key });
        }

        /// <summary>
        /// The pair of image list and uint list is whatever MakeRequest returns, converted to
        /// Tuple&lt;List&lt;IImage&gt;, List&lt;uint&gt;&gt;. No context is sent.
        /// </summary>
        Tuple<List<IImage>, List<uint>> ILibraryAccess.SuggestedLabel(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view_key, gpu_index });
        }

        void ILibraryAccess.RedALUpdatePrior(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, int gpu_index, List<uint> labeled_points, IImage label_image)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, view_key, gpu_index, labeled_points, label_image });
        }

        /// <summary>
        /// clear_pos and clear_neg are independent bools, so one call can clear either, both or
        /// neither.
        /// </summary>
        void ILibraryAccess.RedALClearPrior(WorkspaceName workspace, StreamName stream, ToolName tool, int gpu_index, bool clear_pos, bool clear_neg)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, gpu_index, clear_pos, clear_neg });
        }

        /// <summary>
        /// mode is a TensorRTMode value boxed into the array. gpuIndex, width, height and
        /// batch_size are four ints whose order must match the parameters, since a swap still
        /// compiles.
        /// </summary>
        void ILibraryAccess.OptimizeTensorRT(WorkspaceName workspace, StreamName stream, ToolName tool, TensorRTMode mode, int gpuIndex, int width, int height, int batch_size, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, mode, gpuIndex, width, height, batch_size, context });
        }
    

        /// <summary>
        /// AddSamplesToProductSet names its target set, while RemoveSamplesFromProductSet sends
        /// only a filter. The removal array therefore has one element fewer.
        /// </summary>
        void ILibraryAccess.AddSamplesToProductSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, string set, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, set, context });
        }

        void ILibraryAccess.ChangeProductSetColor(WorkspaceName workspace, StreamName stream, string setName, string color, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, setName, color, context });
        }

        /// <summary>
        /// ExportToolToFile and ImportToolFromFile forward fileName as a string; the path is not
        /// checked or resolved on this side.
        /// </summary>
        void ILibraryAccess.ExportToolToFile(WorkspaceName workspace, StreamName stream, ToolName tool, string fileName, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, fileName, context });
        }

        string ILibraryAccess.GetProductVariantSetInfo(WorkspaceName workspace, StreamName stream, ToolName tool, string productSet, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, productSet, context });
        }

        /// <summary>
        /// redTool is a plain string naming another tool, and threshold is a double sent before
        /// allowedTags.
        /// </summary>
        void ILibraryAccess.GreenHeatmapToLabels(WorkspaceName workspace, StreamName stream, ToolName tool, string redTool, double threshold, string allowedTags, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, redTool, threshold, allowedTags, context });
        }

        void ILibraryAccess.GreenDatabaseSetSimilarityReferenceViews(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, context });
        }

        void ILibraryAccess.GreenTrainSimilarityModel(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, context });
        }

        /// <summary>
        /// Returns the string MakeRequest yields for the given viewKey and threshold, without
        /// parsing.
        /// </summary>
        string ILibraryAccess.GreenHeatmapToPolygons(WorkspaceName workspace, StreamName stream, ToolName tool, string viewKey, double threshold, ILibraryAccessContext context)
        {
            return libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, viewKey, threshold, context });
        }

        void ILibraryAccess.ImportToolFromFile(WorkspaceName workspace, StreamName stream, ToolName tool, string fileName, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, fileName, context });
        }

        /// <summary>
        /// The DeploymentTarget value is boxed into the array as the fourth element.
        /// </summary>
        void ILibraryAccess.MakeTargetCompatible(WorkspaceName workspace, StreamName stream, ToolName tool, DeploymentTarget target, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, target, context });
        }

        void ILibraryAccess.RemoveSamplesFromProductSet(WorkspaceName workspace, StreamName stream, ToolName tool, string filter, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, context });
        }

        /// <summary>
        /// oldSet and newSet are both strings, so their order matters; this is the last operation
        /// and follows the same forwarding pattern as the rest.
        /// </summary>
        void ILibraryAccess.RenameProductSet(WorkspaceName workspace, StreamName stream, ToolName tool, string oldSet, string newSet, ILibraryAccessContext context)
        {
            libraryAccessRequester.MakeRequest(isTraining, MethodBase.GetCurrentMethod(), new object[] { workspace, stream, tool, oldSet, newSet, context });
        }
    }
}
