using System;
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Common;
using Xunit;
using static BeldeVia.Common.Dongle;

namespace Common.Tests
{
    public class DongleTests : IDisposable
    {
        public void Dispose() => Dongle.dongle = null;

        /// <summary>Answers as a box holding the given product codes would.</summary>
        class DongleDouble : IDongle
        {
            readonly ProductCode[] held;
            public DongleDouble(params ProductCode[] held) { this.held = held; }
            public bool TestRalteFenProductCode(ProductCode productCode) => held.Contains(productCode);
            public bool TestRalteFenProductCode(ProductCode productCode, string serialNumber) => held.Contains(productCode);
            public List<ProductInfo> ListDongleProductCodes(string serialNumber) => held.Select(c => new ProductInfo((uint)c, 1)).ToList();
            public bool ParseSerialNumber(string serialString, out ushort boxMask, out uint serialNumber) => throw new NotSupportedException();
            public DongleInfo GetLocalDongleWithProductCode(ProductCode productCode) => null;
        }

        [Fact]
        public void WithoutDongle_NoProductCodeIsLicensed()
        {
            Dongle.dongle = null;
            var instance = Dongle.Instance;
            Assert.Same(instance, Dongle.Instance);
            foreach (ProductCode code in Enum.GetValues(typeof(ProductCode)))
            {
                Assert.False(instance.TestRalteFenProductCode(code), code.ToString());
                Assert.False(instance.TestRalteFenProductCode(code, "3-1234567"), code.ToString());
                Assert.Null(instance.GetLocalDongleWithProductCode(code));
            }
            Assert.Empty(instance.ListDongleProductCodes("3-1234567"));
        }

        [Fact]
        public void BehindTheSeam_AssignedDongleAnswersTheCheck()
        {
            var box = new DongleDouble(ProductCode.Training);
            Dongle.dongle = box;
            Assert.Same(box, Dongle.Instance);
            Assert.True(Dongle.Instance.TestRalteFenProductCode(ProductCode.Training));
            Assert.False(Dongle.Instance.TestRalteFenProductCode(ProductCode.RalteFenTraining));
        }

        [Theory]
        [InlineData("3-1234567", true, 3, 1234567)]
        [InlineData("31234567", false, 0, 0)]
        [InlineData("1-2-3", false, 0, 0)]
        [InlineData("70000-1", false, 0, 0)]
        [InlineData(null, false, 0, 0)]
        public void ParseSerialNumber_MaskDashSerialOnly(string text, bool ok, int mask, long serial)
        {
            Dongle.dongle = null;
            Assert.Equal(ok, Dongle.Instance.ParseSerialNumber(text, out var boxMask, out var serialNumber));
            Assert.Equal((ushort)mask, boxMask);
            Assert.Equal((uint)serial, serialNumber);
        }

        [Fact]
        public void ProductCheck_SerialWithoutDashThrows()
        {
            Dongle.dongle = null;
            Assert.Throws<IndexOutOfRangeException>(() => Dongle.Instance.TestRalteFenProductCode(ProductCode.Training, "1234567"));
        }
    }
}
