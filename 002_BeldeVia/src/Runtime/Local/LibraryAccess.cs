/*
 * Forwards workspace, stream, tool, sample, region, model and parameter operations to native
 * library functions, passing each returned status code to Library.Check. Results come back through
 * a Buffer or LibraryImage whose Ptr the native call fills; they are turned into a string, byte
 * array or image before the using block disposes the handle. An optional WorkspaceManager changes
 * how workspaces are opened. With a manager, incoming workspace data is first written to a path
 * the manager hands out, the native side opens that file, and the file is deleted if opening
 * fails. Without one, files are opened where they are and in-memory data goes through an unmanaged
 * buffer. ListWorkspaces merges the native list of open workspaces with the manager's stored ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using BeldeVia.Local;
using Buffer = BeldeVia.Local.Buffer;

namespace BeldeVia.Runtime.Local
{
	/// <summary>
	/// This library provides access to a locally installed and licensed RalteFen Suite installation.
	/// </summary>
	public class LibraryAccess : BeldeVia.Local.LibraryAccess, ILibraryAccess, BeldeVia.ILibraryAccess
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:BeldeVia.Runtime.Local.LibraryAccess"/> class.
		/// </summary>
		/// <param name="useDefaultWorkspaceManager">Set this to true, to store the workspaces in a default folder.</param>
		public LibraryAccess(bool useDefaultWorkspaceManager = false)
		{
			// With false, no manager is assigned here, so the methods below take their
			// null-manager branches unless WorkspaceManager is set some other way.
			if (useDefaultWorkspaceManager)
				WorkspaceManager = new WorkspaceDirectory();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:BeldeVia.Runtime.Local.LibraryAccess"/> class with a user defined <see cref="IWorkspaceManager"/>.
		/// </summary>
		/// <param name="workspaceManager">An instance of a class implementing <see cref="IWorkspaceManager"/>. Providing a workspaceManager' is optional.</param> 
		public LibraryAccess(IWorkspaceManager workspaceManager)
		{
			// Null is accepted and behaves like having no manager: workspaces are opened in place
			// and nothing is stored or deleted on disk.
			WorkspaceManager = workspaceManager;
		}

		/// <summary>
		/// Reads the whole input into memory once, so the same bytes can be written either to a
		/// managed workspace file or into an unmanaged buffer.
		/// </summary>
		private void OpenWorkspaceFromMemory(WorkspaceName workspace, Stream stream)
		{
			using (var tempstream = new MemoryStream())
			{
				stream.EfficientCopyTo(tempstream);
				// The copy leaves Position at the end, so without this rewind the CopyTo into the
				// file and ToArray's callers would see different data; CopyTo would write nothing.
				tempstream.Position = 0;

				if (WorkspaceManager != null)
				{
					// For the directory-based manager this throws ArgumentException when a .vrws
					// file with that name already exists, so a taken name fails before any file is
					// written.
					var wsPath = WorkspaceManager.NewWorkspacePath(workspace.Name);
					// The using closes the file before the native open, so the native side reads a
					// fully flushed file.
					using (var file = new FileStream(wsPath, FileMode.OpenOrCreate))
						tempstream.CopyTo(file);

					try
					{
						// The native side opens the workspace under the given name from the copy
						// just written, not from the caller's stream.
						BeldeVia.Local.Library.Check(Library.raltefen_runtime_open_workspace_from_file(workspace.Name, wsPath));
					}
					catch
					{
						// A refused archive leaves no file behind, so the name stays free for a retry.
						File.Delete(wsPath);
						// A bare throw rethrows the original exception with its stack trace after
						// the cleanup.
						throw;
					}
				}
				else
				{
					// This is dirty! We copy the memory from the C# buffer into 
					// an unmanaged one! This is needed, because the unmanaged
					// part cannot read the managed!
					using (var buffer = new Buffer(false))
					{
						buffer.SetData(tempstream.ToArray());
						// The unmanaged buffer stays alive for the whole native call and is
						// released only when the using block ends.
						BeldeVia.Local.Library.Check(Library.raltefen_runtime_open_workspace_from_memory(workspace.Name, buffer.Ptr));
					}
				}
			}
		}

		/// <summary>
		/// Always reports true; this access type has no setting to turn caching off.
		/// </summary>
		bool BeldeVia.ILibraryAccess.UseCaching { get => true; }

		void ILibraryAccess.OpenWorkspaceFromMemory(WorkspaceName workspace, Stream stream, ILibraryAccessContext context)
		{
			OpenWorkspaceFromMemory(workspace, stream);
		}

		/// <summary>
		/// With a manager the source file is copied into the manager's storage first, so the stored
		/// workspace no longer depends on the caller's path. File.Copy without overwrite throws if
		/// the destination already exists.
		/// </summary>
		void ILibraryAccess.OpenWorkspaceFromFile(WorkspaceName workspace, string path, ILibraryAccessContext context)
		{
			if (WorkspaceManager != null)
			{
				var wsPath = WorkspaceManager.NewWorkspacePath(workspace.Name);
				File.Copy(path, wsPath);
				// If the native open fails the copy is deleted, so a refused file does not stay
				// listed as a stored workspace.
				try { BeldeVia.Local.Library.Check(Library.raltefen_runtime_open_workspace_from_file(workspace.Name, wsPath)); }
				catch { File.Delete(wsPath); throw; }
			}
			else
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_open_workspace_from_file(workspace.Name, path));
		}

		/// <summary>
		/// Same flow as OpenWorkspaceFromFile, but it calls the second native open function and
		/// passes gpuStandard through unchanged.
		/// </summary>
		void ILibraryAccess.OpenWorkspaceFromFile2(WorkspaceName workspace, string path, string gpuStandard, ILibraryAccessContext context)
		{
			if (WorkspaceManager != null)
			{
				var wsPath = WorkspaceManager.NewWorkspacePath(workspace.Name);
				File.Copy(path, wsPath);
				try { BeldeVia.Local.Library.Check(Library.raltefen_runtime_open_workspace_from_file2(workspace.Name, wsPath, gpuStandard)); }
				catch { File.Delete(wsPath); throw; }
			}
			else
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_open_workspace_from_file2(workspace.Name, path, gpuStandard));
		}

		/// <summary>
		/// Reopens a workspace the manager already stores on disk. The Workspaces lookup uses the
		/// dictionary indexer, so an unknown name throws KeyNotFoundException before the native
		/// call.
		/// </summary>
		void ILibraryAccess.OpenWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
		{
			// Without a manager there is no stored file to look the name up in, so this case is
			// rejected.
			if (WorkspaceManager == null)
				throw new InvalidArgumentException("cannot open a runtime workspace from this context");

			BeldeVia.Local.Library.Check(Library.raltefen_runtime_open_workspace_from_file(workspace.Name, WorkspaceManager.Workspaces[workspace.Name]));
		}

		/// <summary>
		/// Removes only the stored file and does not close the native workspace. With no manager it
		/// does nothing. The directory manager indexes Workspaces, so an unknown name throws.
		/// </summary>
		void ILibraryAccess.DeleteWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
		{
			WorkspaceManager?.DeleteWorkspace(workspace.Name);
		}

		/// <summary>
		/// Closing affects only the native side; a stored file stays on disk and can be opened
		/// again through OpenWorkspace.
		/// </summary>
		void ILibraryAccess.CloseWorkspace(WorkspaceName workspace, ILibraryAccessContext context)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_close_workspace(workspace.Name));
		}

		/// <summary>
		/// Writes to the caller's path directly, whether or not a manager is set.
		/// </summary>
		void ILibraryAccess.SaveWorkspace(WorkspaceName workspace, string path, ILibraryAccessContext context)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_save_workspace(workspace.Name, path));
		}


		void ILibraryAccess.OptimizeTensorRT(WorkspaceName workspace, StreamName stream, ToolName tool, TensorRTMode mode, int gpuIndex, int width, int height, int batch_size, ILibraryAccessContext context)
		{
			// The enum member name is lowercased, so only members whose names lowercase to "basic"
			// or "int8" pass. Any other member throws before any native work starts.
			var sMode = mode.ToString().ToLower();
			if (sMode != "basic" && sMode != "int8") 
				throw new InvalidArgumentException("mode is not supported");
			// GPU index, width, height and batch size are passed through without range checks
			// here; the native call's status decides whether they are accepted.
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_tool_convert_trt(workspace.Name, stream.Name, tool.Name, sMode, gpuIndex, width, height, batch_size));
		}

		/// <summary>
		/// Returns XML listing workspaces. With a manager, stored ones are marked is_open true when
		/// the native side also lists them and false otherwise. Matching stored ids have the prefix
		/// removed.
		/// </summary>
		protected override string ListWorkspaces(string prefix = "", ILibraryAccessContext context = null)
		{
			var doc = new XmlDocument();

			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_list_workspaces(result.Ptr));
				// The native text is parsed as XML; the queries below expect a root named
				// workspaces holding workspace elements that carry an id attribute.
				doc.LoadXml(result.ToString());
			}

			if (WorkspaceManager != null)
			{
				foreach (var kv in WorkspaceManager.Workspaces)
				{
					// An empty prefix matches every key, because StartsWith("") is true.
					if (kv.Key.StartsWith(prefix))
					{
						var cleanedKV = kv.Key;
						// Replace removes the prefix text from the key; for example prefix "team_"
						// and key "team_ws1" give "ws1".
						if (prefix != "") cleanedKV = kv.Key.Replace(prefix, "");

						// Native nodes are matched by the full stored key, before the prefix is
						// removed; a stored key "team_ws1" only matches a native id "team_ws1".
						var node = doc.SelectNodes("/workspaces/workspace").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("id") == kv.Key);
						// Stored on disk but not open natively: a new node is appended with the
						// shortened id and is_open false.
						if (node == null)
						{
							node = doc.CreateElement("workspace");
							node.SetAttribute("id", cleanedKV);
							node.SetAttribute("is_open", "false");
							doc.DocumentElement.AppendChild(node);
						}
						else
						{
							// Both stored and open: the existing native node keeps its place,
							// takes the shortened id and is marked open. Native nodes with no
							// stored key keep their original id and gain no is_open attribute.
							node.Attributes["id"].Value = cleanedKV;
							node.SetAttribute("is_open", "true");
						}
					}
				}
			}
			else
			{
				// Without a manager every listed workspace comes from the native open list, so all
				// are marked open; the prefix is not applied in this branch.
				foreach (XmlElement node in doc.SelectNodes("/workspaces/workspace"))
					node.SetAttribute("is_open", "true");
			}

			return doc.OuterXml;
		}

		/// <summary>
		/// Returns the native text unchanged, with no parsing.
		/// </summary>
		protected override string ListStreams(WorkspaceName workspace, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_list_streams(workspace.Name, result.Ptr));
				return result.ToString();
			}
		}

		protected override string ListTools(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_list_tools(workspace.Name, stream.Name, result.Ptr));
				return result.ToString();
			}
		}

		/// <summary>
		/// The caller's image is wrapped for the native call. Both handles are disposed only after
		/// the result string has been read.
		/// </summary>
		protected override string Process(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string parameters, string gpuList, IImage image, ILibraryAccessContext context = null)
		{
			using (var comImg = new LibraryImage(image))
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_process(comImg.Ptr, workspace.Name, stream.Name, tool.Name, sample, parameters, gpuList, result.Ptr));
				return result.ToString();
			}
		}

		protected override IImage SampleGetOverlayImage(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, string options, ILibraryAccessContext context = null)
		{
			// Overlays are requested as PNG, while SampleGetViewImage below asks for NATIVE; in
			// both, GetImage runs before the handle is disposed.
			using (var result = new LibraryImage(ImageFormat.PNG))
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_sample_get_overlay(workspace.Name, stream.Name, tool.Name, view_key, options, result.Ptr));
				return result.GetImage();
			}
		}

		protected override IImage SampleGetViewImage(WorkspaceName workspace, StreamName stream, ToolName tool, string view_key, string format, ILibraryAccessContext context = null)
		{
			using (var result = new LibraryImage(ImageFormat.NATIVE))
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_sample_get_image(workspace.Name, stream.Name, tool.Name, view_key, format, result.Ptr));
				return result.GetImage();
			}
		}

		/// <summary>
		/// The path and depth go to the native call as given; the result text is returned unparsed.
		/// </summary>
		protected override string ListParameters(string parameter_path, int depth, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_list_parameters(parameter_path, depth, result.Ptr));
				return result.ToString();
			}
		}

		protected override string GetParameter(string parameter_path, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_get_parameter(parameter_path, result.Ptr));
				return result.ToString();
			}
		}

		protected override void SetParameter(string parameter_path, string value, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_set_parameter(parameter_path, value));
		}

		/// <summary>
		/// These tool parameter calls take plain string names, unlike most methods here, which read
		/// .Name from typed name wrappers.
		/// </summary>
		protected override string GetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_tool_get_parameter(workspace_name, stream_name, tool_name, parameter_path, result.Ptr));
				return result.ToString();
			}
		}

		protected override void SetToolParameter(string workspace_name, string stream_name, string tool_name, string parameter_path, string value, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_tool_set_parameter(workspace_name, stream_name, tool_name, parameter_path, value));
		}

		/// <summary>
		/// A null mask passes IntPtr.Zero instead of an image. The status is kept in state and
		/// checked after the using block, so the wrapped image is released before Check runs.
		/// </summary>
		protected override void RoiSetMask(WorkspaceName workspace, StreamName stream, ToolName tool, IImage mask, ILibraryAccessContext context = null)
		{
			// The initial 0 is overwritten in both branches before Check reads it.
			uint state = 0;
			if (mask == null)
			{
				IntPtr nullImg = IntPtr.Zero;
				state = Library.raltefen_runtime_roi_set_mask(workspace.Name, stream.Name, tool.Name, nullImg);
			}
			else
			{
				using (var comImg = new LibraryImage(mask))
				{
					state = Library.raltefen_runtime_roi_set_mask(workspace.Name, stream.Name, tool.Name, comImg.Ptr);
				}
			}
			BeldeVia.Local.Library.Check(state);
		}

		protected override void RoiClearViews(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_roi_clear_views(workspace.Name, stream.Name, tool.Name, sample));
		}

		/// <summary>
		/// The six doubles are passed in the order named. A null mask is sent as IntPtr.Zero, and
		/// here Check runs inside the using block.
		/// </summary>
		protected override void RoiAddView(WorkspaceName workspace, StreamName stream, ToolName tool, string name, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, IImage mask, ILibraryAccessContext context = null)
		{
			if (mask == null)
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_roi_add_view(workspace.Name, stream.Name, tool.Name, name, width, height, m00, m10, m01, m11, m02, m12, IntPtr.Zero));
			}
			else
			{
				using (var comImg = new LibraryImage(mask))
				{
					BeldeVia.Local.Library.Check(Library.raltefen_runtime_roi_add_view(workspace.Name, stream.Name, tool.Name, name, width, height, m00, m10, m01, m11, m02, m12, comImg.Ptr));
				}
			}
		}

		/// <summary>
		/// ToArray copies the native bytes into managed memory before the buffer is disposed, so
		/// the returned stream stays readable after this method returns.
		/// </summary>
		protected override Stream RoiExport(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_roi_export(workspace.Name, stream.Name, tool.Name, result.Ptr));
				return new MemoryStream(result.ToArray())
				{
					Position = 0
				};
			}
		}

		/// <summary>
		/// MemoryStream.ToArray copies the whole content whatever its Position, so a caller's read
		/// position does not shorten the data sent.
		/// </summary>
		protected override void RoiImport(WorkspaceName workspace, StreamName stream, ToolName tool, Stream data, ILibraryAccessContext context = null)
		{
			if (data is MemoryStream)
			{
				using (var strData = new Buffer(false))
				{
					strData.SetData((data as MemoryStream).ToArray());
					BeldeVia.Local.Library.Check(Library.raltefen_runtime_roi_import(workspace.Name, stream.Name, tool.Name, strData.Ptr));
				}
			}
			else
			{
				// Other stream types are copied from their current position to the end into a
				// temporary MemoryStream, which is then passed through the interface call below.
				using (var tmp = new MemoryStream())
				{
					data.CopyTo(tmp);
					((BeldeVia.ILibraryAccess)this).RoiImport(workspace, stream, tool, tmp, null);
				}
			}
		}

		/// <summary>
		/// Returns the native tool description text as received.
		/// </summary>
		string ILibraryAccess.GetToolInfo(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_tool_get_info(workspace.Name, stream.Name, tool.Name, result.Ptr));
				return result.ToString();
			}
		}

		/// <summary>
		/// model_type is passed to the native call unchanged; no check is made here.
		/// </summary>
		protected override void BlueCreateModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, UInt32 model_type, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_blue_create_model(workspace.Name, stream.Name, tool.Name, model_name, model_type));
		}

		protected override void BlueRenameModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string new_name, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_blue_rename_model(workspace.Name, stream.Name, tool.Name, model_name, new_name));
		}

		protected override void BlueRemoveModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_blue_remove_model(workspace.Name, stream.Name, tool.Name, model_name));
		}

		protected override string BlueListModels(WorkspaceName workspace, StreamName stream, ToolName tool, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_blue_list_models(workspace.Name, stream.Name, tool.Name, result.Ptr));
				return result.ToString();
			}
		}

		/// <summary>
		/// Same pattern as RoiExport: the bytes are copied out before disposal and returned as a
		/// stream starting at position 0.
		/// </summary>
		protected override Stream BlueExportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_blue_export_model(workspace.Name, stream.Name, tool.Name, model_name, result.Ptr));
				return new MemoryStream(result.ToArray())
				{
					Position = 0
				};
			}
		}

		/// <summary>
		/// Same flow as RoiImport: a MemoryStream is sent whole, any other stream is first copied
		/// into a temporary one.
		/// </summary>
		protected override void BlueImportModel(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, Stream data, ILibraryAccessContext context = null)
		{
			if (data is MemoryStream)
			{
				using (var strData = new Buffer(false))
				{
					strData.SetData((data as MemoryStream).ToArray());
					BeldeVia.Local.Library.Check(Library.raltefen_runtime_blue_import_model(workspace.Name, stream.Name, tool.Name, model_name, strData.Ptr));
				}
			}
			else
			{
				using (var tmp = new MemoryStream())
				{
					data.CopyTo(tmp);
					((BeldeVia.ILibraryAccess)this).BlueImportModel(workspace, stream, tool, model_name, tmp, null);
				}
			}
		}

		protected override void ModelAddNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_model_add_node(workspace.Name, stream.Name, tool.Name, model_name));
		}

		/// <summary>
		/// The int index is cast to uint; in an unchecked context -1 becomes 4294967295 before it
		/// reaches the native call.
		/// </summary>
		protected override void ModelRemoveNode(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int index, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_model_remove_node(workspace.Name, stream.Name, tool.Name, model_name, (uint)index));
		}

		protected override string ModelListNodes(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_model_list_nodes(workspace.Name, stream.Name, tool.Name, model_name, result.Ptr));
				return result.ToString();
			}
		}

		protected override string LayoutModelListRegions(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_layout_model_list_regions(workspace.Name, stream.Name, tool.Name, model_name, result.Ptr));
				return result.ToString();
			}
		}

		protected override void LayoutModelAddRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, string region_name, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_layout_model_add_region(workspace.Name, stream.Name, tool.Name, model_name, region_name));
		}

		/// <summary>
		/// Same cast as ModelRemoveNode: a region index of -1 reaches the native side as 4294967295
		/// in an unchecked context.
		/// </summary>
		protected override void LayoutModelRemoveRegion(WorkspaceName workspace, StreamName stream, ToolName tool, string model_name, int region_index, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_layout_model_remove_region(workspace.Name, stream.Name, tool.Name, model_name, (uint)region_index));
		}
        
		/// <summary>
		/// The sample methods each map to one native call keyed by workspace, stream and sample
		/// name.
		/// </summary>
		protected override string GetSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_get_sample(workspace.Name, stream.Name, sample, result.Ptr));
				return result.ToString();
			}
		}

		/// <summary>
		/// Creates the named sample natively; the name is passed as given.
		/// </summary>
		protected override void CreateSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_create_sample(workspace.Name, stream.Name, sample));
		}

		/// <summary>
		/// Releases the named sample natively.
		/// </summary>
		protected override void FreeSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_free_sample(workspace.Name, stream.Name, sample));
		}

		protected override string ListSamples(WorkspaceName workspace, StreamName stream, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_list_samples(workspace.Name, stream.Name, result.Ptr));
				return result.ToString();
			}
		}

		/// <summary>
		/// The image is wrapped for the native call and released once the call returns.
		/// </summary>
		protected override void SampleAddImage(WorkspaceName workspace, StreamName stream, string sample, IImage image, ILibraryAccessContext context = null)
		{
			using (var comImg = new LibraryImage(image))
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_sample_add_image(workspace.Name, stream.Name, sample, comImg.Ptr));
			}
		}

		/// <summary>
		/// The gpus string is passed through unchanged; its format is left to the native side.
		/// </summary>
		protected override void SampleProcess(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string gpus, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_sample_process(workspace.Name, stream.Name, tool.Name, sample, gpus));
		}

		/// <summary>
		/// The batched sample methods mirror the plain sample ones but call separate native
		/// functions.
		/// </summary>
		void ILibraryAccess.CreateBatchedSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_create_batched_sample(workspace.Name, stream.Name, sample));
		}

		void ILibraryAccess.FreeBatchedSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null)
		{
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_free_batched_sample(workspace.Name, stream.Name, sample));
		}

		/// <summary>
		/// As GetSample, the text is read from the buffer before it is disposed.
		/// </summary>
		string ILibraryAccess.GetBatchedSample(WorkspaceName workspace, StreamName stream, string sample, ILibraryAccessContext context = null)
		{
			using (var result = new Buffer())
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_get_batched_sample(workspace.Name, stream.Name, sample, result.Ptr));
				return result.ToString();
			}
		}

		/// <summary>
		/// The image is wrapped for the native call and released after the status is checked.
		/// </summary>
		void ILibraryAccess.BatchedSampleAddImage(WorkspaceName workspace, StreamName stream, string sample, IImage image, ILibraryAccessContext context = null)
		{
			using (var comImg = new LibraryImage(image))
			{
				BeldeVia.Local.Library.Check(Library.raltefen_runtime_batched_sample_add_image(workspace.Name, stream.Name, sample, comImg.Ptr));
			}
		}

		void ILibraryAccess.BatchedSampleProcess(WorkspaceName workspace, StreamName stream, ToolName tool, string sample, string gpus, ILibraryAccessContext context = null)
		{
			// The gpus string is passed through unchanged, as in SampleProcess.
			BeldeVia.Local.Library.Check(Library.raltefen_runtime_batched_sample_process(workspace.Name, stream.Name, tool.Name, sample, gpus));
		}
	}
}
