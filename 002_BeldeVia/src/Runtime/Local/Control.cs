/*
 * Lets a control exist only while no other one is counted. The constructors all chain to the full
 * one, which loads function pointers, then under a static lock refuses a second instance, counts
 * this one and builds its workspace list. Disposing lowers the count and, when it reaches zero,
 * closes open workspaces before the base disposal.
 */
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Local;
using BeldeVia.Logging;
using static BeldeVia.Common.Dongle;
using BeldeVia.Local.Properties;

namespace BeldeVia.Runtime.Local
{
    public class Control : BeldeVia.Local.Control, IControl
    {
        /// <summary>
        /// Shared by all instances and changed only while holding localInitializationMut.
        /// </summary>
        internal static int localInitializationCount = 0;
        private static object localInitializationMut = new object();
        private WorkspaceList workspaces;

        public Control(GpuMode gpuMode = GpuMode.Default)
            : this(gpuMode, new List<int>())
        { }

        public Control(GpuMode gpuMode, List<int> gpuDevices)
            : this(new LibraryAccess(false), gpuMode, gpuDevices)
        { }

        public Control(
            LibraryAccess libraryAccess,
            GpuMode gpuMode,
            List<int> gpuDevices,
            bool activateDebugLogging = false,
            CudaLoadMode cudaLoadMode = CudaLoadMode.Legacy
        ) : base(libraryAccess, gpuMode, gpuDevices, activateDebugLogging, cudaLoadMode)
        {
            Library.InitFunctionPointers();

            lock (localInitializationMut)
            {
                // Example: the first construction sees 0 and raises it to 1; a second then sees 1
                // and throws.
                if (localInitializationCount >= 1)
                {
                    // The base constructor has counted this instance: give its count back (and
                    // deinitialise if it was the last) so the refusal leaves the count as it was.
                    base.Dispose(true);
                    throw new LogicException(Resources.YouAreNotAllowedToInstantiateMoreThanOneControl);
                }

                localInitializationCount ++;
            }

            // Built only after the count check passes, so a refused instance never gets a
            // workspace list.
            workspaces = new WorkspaceList(this, libraryAccess);
        }

        protected override BeldeVia.INameList<BeldeVia.IWorkspace> GetWorkspaces()
        {
            return workspaces;
        }

        /// <summary>
        /// Hides the base property with a narrower type and returns the same list as GetWorkspaces.
        /// </summary>
        public new IWorkspaceList Workspaces
        {
            get
            {
                return workspaces;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (localInitializationMut)
                {
                    // Keeps a repeated Dispose from driving the count below zero.
                    if (localInitializationCount > 0)
                    {
                        localInitializationCount -= 1;
                    }
                    // Workspaces close only when the last counted instance goes away, and this
                    // happens while the lock is held.
                    if (localInitializationCount == 0 && Workspaces != null)
                    {
                        foreach (var ws in this.Workspaces.Where(ws => ws.IsOpen))
                        {
                            ws.Close();
                        }
                    }
                }
            }
            // Runs whether or not disposing is true.
            base.Dispose(disposing);
        }

        internal override ProductCode getEncryptionProductCode()
        {
            return ProductCode.RalteFenToolSuite;
        }

        void BeldeVia.IControl.OptimizedGPUMemory(ulong value)
        {
            // The explicit interface member forwards to the inherited method.
            OptimizedGPUMemory(value);
        }

    }
}
