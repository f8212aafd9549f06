using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using BeldeVia;
using BeldeVia.Common;
using static BeldeVia.Common.Dongle;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Local.Tests
{
    /// <summary>Starts the controls over the engine stand-in (stubs/engine, built by its Makefile).</summary>
    static class Engine
    {
        public static readonly string LibraryPath = FindLibrary();

        static string FindLibrary()
        {
            // Walks up from the test output folder through every parent; reaching the root without
            // the library throws.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var so = Path.Combine(dir.FullName, "stubs", "engine", "libvengine.so");
                if (File.Exists(so))
                    return so;
            }
            throw new FileNotFoundException("stubs/engine/libvengine.so: run make -C stubs/engine");
        }

        /// <summary>Answers as a dongle holding the given product codes would (the seam in 007's Dongle).</summary>
        class DongleDouble : IDongle
        {
            readonly ProductCode[] held;
            public DongleDouble(ProductCode[] held) { this.held = held; }
            /// <summary>
            /// Both overloads answer by membership alone; the serial number is ignored.
            /// </summary>
            public bool TestRalteFenProductCode(ProductCode productCode) => held.Contains(productCode);
            public bool TestRalteFenProductCode(ProductCode productCode, string serialNumber) => held.Contains(productCode);
            public List<ProductInfo> ListDongleProductCodes(string serialNumber) => new List<ProductInfo>();
            public bool ParseSerialNumber(string serialString, out ushort boxMask, out uint serialNumber) => throw new NotSupportedException();
            public DongleInfo GetLocalDongleWithProductCode(ProductCode productCode) => null;
        }

        /// <summary>
        /// The private static field "dongle" of Dongle. If it were renamed, GetField would return
        /// null and Dongle(...) would throw NullReferenceException.
        /// </summary>
        static readonly FieldInfo seam = typeof(Dongle).GetField("dongle", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Null removes the double. The field is process-wide, like LibraryAccess.LibraryPath,
        /// which is why the assembly runs its tests one at a time.
        /// </summary>
        public static void Dongle(params ProductCode[] held) => seam.SetValue(null, held == null ? null : new DongleDouble(held));

        public static BeldeVia.Training.Local.Control Training()
        {
            Dongle(ProductCode.NET);
            // A Guid in "N" form is 32 hex digits, so each control has a folder of its own.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "local-tests-" + Guid.NewGuid().ToString("N"))).FullName;
            var directory = new BeldeVia.Training.Local.WorkspaceDirectory();
            ((BeldeVia.Local.WorkspaceDirectory)directory).Path = folder;
            BeldeVia.Training.Local.LibraryAccess.LibraryPath = LibraryPath;
            return new TrainingControl(new BeldeVia.Training.Local.LibraryAccess(directory), folder);
        }

        /// <summary>The training control over a temporary workspace folder, removed on dispose.</summary>
        class TrainingControl : BeldeVia.Training.Local.Control
        {
            readonly string folder;

            public TrainingControl(BeldeVia.Training.Local.LibraryAccess access, string folder) : base(access, GpuMode.SingleDevicePerTool, new List<int>()) { this.folder = folder; }

            protected override void Dispose(bool disposing)
            {
                // The folder is deleted only after the base control is disposed, and only on an
                // explicit dispose.
                base.Dispose(disposing);
                if (disposing)
                    Directory.Delete(folder, true);
            }
        }
    }

    /// <summary>An 8-bit grey image over a pinned array, made in code.</summary>
    class ArrayImage : RawImage
    {
        readonly int size;
        GCHandle handle;

        ArrayImage(int size, Func<int, int, byte> pixel)
        {
            this.size = size;
            var pixels = new byte[size * size];
            // Pixels are row-major: index i is x = i % size, y = i / size, so with size 32 index
            // 40 is (8, 1).
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = pixel(i % size, i / size);
            // Pinned so the address Data returns stays fixed.
            handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
        }

        public static ArrayImage Grey(int size, Func<int, int, byte> pixel) => new ArrayImage(size, pixel);

        public override int Width => size;
        public override int Height => size;
        public override int Channels => 1;
        public override ImageChannelDepth ChannelDepth => ImageChannelDepth.Depth8;
        protected override IntPtr Data => handle.AddrOfPinnedObject();
        protected override int Step => size;
        public override void Save(Stream stream, ImageFormat imageFormat) => throw new NotSupportedException();

        public override void Dispose()
        {
            // Free resets the handle, so a second Dispose frees nothing.
            if (handle.IsAllocated)
                handle.Free();
            base.Dispose();
        }
    }
}
