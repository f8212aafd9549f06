using System;
using System.Globalization;

namespace BeldeVia
{
    /// <summary>
    /// One frame of a sample. Engine key form: "sample[frame]", e.g. "part.png[0]"; the sample name
    /// may hold any character, the frame index is read from the end.
    /// </summary>
    public class FrameKey
    {
        public FrameKey(string sampleName, uint frameIndex)
        {
            SampleName = sampleName ?? throw new ArgumentNullException(nameof(sampleName));
            FrameIndex = frameIndex;
        }

        public string SampleName { get; }
        public uint FrameIndex { get; }

        /// <summary>A bare sample name stands for the sample's first frame.</summary>
        public static implicit operator FrameKey(string sampleName) => sampleName == null ? null : new FrameKey(sampleName, 0);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", SampleName, FrameIndex);

        public static FrameKey Parse(string key)
        {
            var rest = key;
            var frame = TakeIndex(ref rest, key);
            if (frame < 0)
                throw new FormatException("Negative frame index in key \"" + key + "\"");
            return new FrameKey(rest, (uint)frame);
        }

        /// <summary>Removes a trailing "[n]" from rest and returns n.</summary>
        protected static int TakeIndex(ref string rest, string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            int open = rest.LastIndexOf('[');
            if (open < 0 || !rest.EndsWith("]", StringComparison.Ordinal)
                || !int.TryParse(rest.Substring(open + 1, rest.Length - open - 2), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int index))
                throw new FormatException("Expected a key of the form \"sample[frame]\" or \"sample[frame][view]\": \"" + key + "\"");
            rest = rest.Substring(0, open);
            return index;
        }

        private static string Text(FrameKey key) => key is Training.ViewKey view ? view.ToString() : key.ToString();

        public override bool Equals(object obj) => obj is FrameKey other && Text(other) == Text(this);

        public override int GetHashCode() => Text(this).GetHashCode();
    }
}
