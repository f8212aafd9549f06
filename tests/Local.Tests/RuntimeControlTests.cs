/*
 * Checks that a second runtime control made while one is open is refused without changing the
 * engine's initialization count. It also checks that once the first control is disposed, the next
 * one starts the engine again, licence check included.
 */
using System.Collections.Generic;
using BeldeVia;
using Xunit;
using static BeldeVia.Common.Dongle;

namespace Local.Tests
{
    public class RuntimeControlTests
    {
        /// <summary>
        /// Sets the library path before each construction; tools get one GPU device each, with an
        /// empty device list.
        /// </summary>
        static BeldeVia.Runtime.Local.Control Runtime()
        {
            BeldeVia.Local.Library.LibraryPath = Engine.LibraryPath;
            return new BeldeVia.Runtime.Local.Control(new BeldeVia.Runtime.Local.LibraryAccess(), GpuMode.SingleDevicePerTool, new List<int>());
        }

        [Fact]
        public void SecondRuntimeControl_IsRefused_LeavingTheEngineCountSoALaterControlStartsAfresh()
        {
            Engine.Dongle(ProductCode.RalteFenToolSuite);
            using (Runtime())
            {
                var count = BeldeVia.Local.Control.initializationCount;
                Assert.Throws<LogicException>(() => Runtime());
                Assert.Equal(count, BeldeVia.Local.Control.initializationCount);
            }
            // The engine was closed with the first control: the next one checks the licence and starts it again.
            Engine.Dongle(null);
            Assert.Throws<LicenseException>(() => Runtime());
            Engine.Dongle(ProductCode.RalteFenToolSuite);
            using (var later = Runtime())
                Assert.Empty(later.Workspaces);
        }
    }
}
