/*
 * Drives a locally installed training library: on construction it binds the library's function
 * entry points and then builds one workspace list. That single list is returned both by the
 * GetWorkspaces override and by the typed Workspaces property. Its encryption product code is the
 * training one.
 */
using System.Collections.Generic;
using static BeldeVia.Common.Dongle;

namespace BeldeVia.Training.Local
{
    /// <summary>
    /// Control of a locally installed training engine: binds the training exports and lists the training workspaces.
    /// </summary>
    public class Control : BeldeVia.Local.Control, IControl
    {
        private readonly WorkspaceList workspaces;

        public Control(
            LibraryAccess libraryAccess,
            GpuMode gpuMode,
            List<int> gpuDevices,
            bool activateDebugLogging = false,
            CudaLoadMode cudaLoadMode = CudaLoadMode.Legacy
        ) : base(libraryAccess, gpuMode, gpuDevices, activateDebugLogging, cudaLoadMode)
        {
            // The entry points are bound before the workspace list is created, so the list never
            // exists while they are unbound.
            Library.InitFunctionPointers();
            workspaces = new WorkspaceList(this, libraryAccess);
        }

        protected override INameList<BeldeVia.IWorkspace> GetWorkspaces()
        {
            return workspaces;
        }

        public new IWorkspaceList Workspaces
        {
            get
            {
                return workspaces;
            }
        }

        internal override ProductCode getEncryptionProductCode()
        {
            return TrainingProductCode;
        }
    }
}
