/*
 * Tests the local training Control against the engine helpers. Without a training licence its
 * constructor throws LicenseException. The library version it reports is expected to begin with
 * this assembly's version.
 */
using System.Collections.Generic;
using BeldeVia;
using Xunit;
using static BeldeVia.Common.Dongle;

namespace Local.Tests
{
    public class ControlTests
    {
        [Fact]
        public void WithoutTrainingLicence_ControlRefusesToStart()
        {
            BeldeVia.Training.Local.LibraryAccess.LibraryPath = Engine.LibraryPath;
            var access = new BeldeVia.Training.Local.LibraryAccess(new BeldeVia.Training.Local.WorkspaceDirectory());
            // No dongle at all and the Local product code both lack training, and each refuses
            // with a different message so the two cases can be told apart.
            Engine.Dongle(null);
            var none = Assert.Throws<LicenseException>(() => new BeldeVia.Training.Local.Control(access, GpuMode.SingleDevicePerTool, new List<int>()));
            Engine.Dongle(ProductCode.Local);
            var runtimeOnly = Assert.Throws<LicenseException>(() => new BeldeVia.Training.Local.Control(access, GpuMode.SingleDevicePerTool, new List<int>()));
            Assert.NotEqual(none.Message, runtimeOnly.Message);
        }

        [Fact]
        public void LibraryVersion_ReadsTheMajorTheEngineAnswers()
        {
            // The training program shows this string when the service's version differs from its own.
            using (var control = Engine.Training())
                Assert.StartsWith(BeldeVia.Common.AssemblyVersion.Version + ".", control.CLibraryVersion.ToString());
        }
    }
}
