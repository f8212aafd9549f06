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

namespace Plugins.Tests
{
    /// <summary>Starts the training control over the engine stand-in (stubs/engine, built by its Makefile).</summary>
    static class Engine
    {
        static string FindLibrary()
        {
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
            public bool TestRalteFenProductCode(ProductCode productCode) => held.Contains(productCode);
            public bool TestRalteFenProductCode(ProductCode productCode, string serialNumber) => held.Contains(productCode);
            public List<ProductInfo> ListDongleProductCodes(string serialNumber) => new List<ProductInfo>();
            public bool ParseSerialNumber(string serialString, out ushort boxMask, out uint serialNumber) => throw new NotSupportedException();
            public DongleInfo GetLocalDongleWithProductCode(ProductCode productCode) => null;
        }

        public static BeldeVia.Training.Local.Control Training()
        {
            typeof(Dongle).GetField("dongle", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new DongleDouble(new[] { ProductCode.NET }));
            var directory = new BeldeVia.Training.Local.WorkspaceDirectory();
            ((BeldeVia.Local.WorkspaceDirectory)directory).Path = Path.Combine(Path.GetTempPath(), "plugins-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(((BeldeVia.Local.WorkspaceDirectory)directory).Path);
            BeldeVia.Training.Local.LibraryAccess.LibraryPath = FindLibrary();
            return new BeldeVia.Training.Local.Control(new BeldeVia.Training.Local.LibraryAccess(directory), GpuMode.SingleDevicePerTool, new List<int>());
        }
    }

    /// <summary>An 8-bit grey image over a pinned array, made in code.</summary>
    class GreyImage : RawImage
    {
        readonly byte[] pixels;
        GCHandle handle;
        readonly int size;

        public GreyImage(int size, byte value)
        {
            this.size = size;
            pixels = Enumerable.Repeat(value, size * size).ToArray();
            handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
        }

        public override int Width => size;
        public override int Height => size;
        public override int Channels => 1;
        public override ImageChannelDepth ChannelDepth => ImageChannelDepth.Depth8;
        protected override IntPtr Data => handle.AddrOfPinnedObject();
        protected override int Step => size;
        public override void Save(Stream stream, ImageFormat imageFormat) => throw new NotSupportedException();
    }
}
