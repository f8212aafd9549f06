/*
 * Tests the text keys that name frames and views. A FrameKey is a sample name followed by a
 * [frame] index, and a ViewKey adds a second [view] index. The tests cover parsing, formatting,
 * equality across the key types and rejection of malformed text.
 */
using System;
using System.Linq;
using BeldeVia.Training;
using Xunit;

namespace BeldeVia.Interfaces.Tests
{
    public class KeyTests
    {
        [Fact]
        public void ViewKeyParsesAndFormatsTheEngineKey()
        {
            // Brackets in the sample name, and view index -1 (the whole frame).
            const string key = "a[1]b.bmp[3][-1]";
            const int index = -1;
            // The indices are taken from the final bracket groups, so brackets inside the sample
            // name stay part of it.
            var viewKey = ViewKey.Parse(key);
            Assert.Equal(("a[1]b.bmp", 3u, index), (viewKey.SampleName, viewKey.FrameIndex, viewKey.Index));
            Assert.Equal(key, viewKey.ToString());
            // Casting to FrameKey drops the last bracket group.
            Assert.Equal(key.Substring(0, key.LastIndexOf('[')), ((FrameKey)viewKey).ToString());
            Assert.Equal(viewKey, new ViewKey(FrameKey.Parse(((FrameKey)viewKey).ToString()), index));
        }

        [Fact]
        public void SortedViewKeyFindsItsViewKey()
        {
            // SortedViewKey carries sizes and a scale but equals a plain one built from the same
            // view key, so IndexOf finds it at 0.
            var listed = new SortedViewKey(ViewKey.Parse("s[0][1]"), new Size(4, 3), 0.5, new Size(8, 6));
            Assert.Equal(0, new[] { listed }.ToList().IndexOf(new SortedViewKey(new ViewKey(new FrameKey("s", 0), 1))));
            Assert.True(new ViewKey(listed, 1).Equals(listed));
            // A FrameKey never equals a view key, even one with the same frame.
            Assert.False(new FrameKey("s", 0).Equals(listed));
            // The filter string quotes the key and doubles any single quote inside it.
            Assert.Equal("key='it''s[0][1]'", new ViewKey(new FrameKey("it's", 0), 1).ToFilterString());
        }

        [Fact]
        public void MalformedKeysAreRejected()
        {
            // A view key needs two index groups, and a frame index must be a non-negative integer.
            Assert.Throws<FormatException>(() => ViewKey.Parse("part.png[0]"));
            Assert.Throws<FormatException>(() => FrameKey.Parse("part.png[x]"));
            Assert.Throws<FormatException>(() => FrameKey.Parse("part.png[-1]"));
            Assert.Throws<ArgumentNullException>(() => ViewKey.Parse(null));
        }
    }
}
