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
            Engine.Dongle(null);
            var none = Assert.Throws<LicenseException>(() => new BeldeVia.Training.Local.Control(access, GpuMode.SingleDevicePerTool, new List<int>()));
            Engine.Dongle(ProductCode.Local);
            var runtimeOnly = Assert.Throws<LicenseException>(() => new BeldeVia.Training.Local.Control(access, GpuMode.SingleDevicePerTool, new List<int>()));
            Assert.NotEqual(none.Message, runtimeOnly.Message);
        }
    }
}
