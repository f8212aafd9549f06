using System;
using System.Linq;
using BeldeVia.Training;
using Xunit;

namespace BeldeVia.Interfaces.Tests
{
    public class KeyTests
    {
        [Theory]
        [InlineData("part.png[0][2]", "part.png", 0u, 2)]
        [InlineData("a[1]b.bmp[3][-1]", "a[1]b.bmp", 3u, -1)]
        [InlineData("[0][0]", "", 0u, 0)]
        public void ViewKeyParsesAndFormatsTheEngineKey(string key, string sample, uint frame, int index)
        {
            var viewKey = ViewKey.Parse(key);
            Assert.Equal((sample, frame, index), (viewKey.SampleName, viewKey.FrameIndex, viewKey.Index));
            Assert.Equal(key, viewKey.ToString());
            Assert.Equal(key.Substring(0, key.LastIndexOf('[')), ((FrameKey)viewKey).ToString());
            Assert.Equal(viewKey, new ViewKey(FrameKey.Parse(((FrameKey)viewKey).ToString()), index));
        }

        [Fact]
        public void SortedViewKeyFindsItsViewKey()
        {
            var listed = new SortedViewKey(ViewKey.Parse("s[0][1]"), new Size(4, 3), 0.5, new Size(8, 6));
            Assert.Equal(0, new[] { listed }.ToList().IndexOf(new SortedViewKey(new ViewKey(new FrameKey("s", 0), 1))));
            Assert.True(new ViewKey(listed, 1).Equals(listed));
            Assert.False(new FrameKey("s", 0).Equals(listed));
            Assert.Equal("key='it''s[0][1]'", new ViewKey(new FrameKey("it's", 0), 1).ToFilterString());
        }

        [Theory]
        [InlineData("part.png")]
        [InlineData("part.png[x]")]
        [InlineData("part.png[1")]
        [InlineData("part.png[-1]")]
        public void FrameKeyRejectsMalformedKeys(string key)
        {
            Assert.Throws<FormatException>(() => FrameKey.Parse(key));
        }

        [Fact]
        public void ViewKeyWithoutViewIndexIsRejected()
        {
            Assert.Throws<FormatException>(() => ViewKey.Parse("part.png[0]"));
            Assert.Throws<ArgumentNullException>(() => ViewKey.Parse(null));
        }
    }
}
