using System;
using System.Globalization;

namespace BeldeVia.Training
{
    /// <summary>
    /// One view of a frame. Engine key form (the database list's view/@key and the view_key
    /// arguments): "sample[frame][view]", e.g. "part.png[0][2]"; index -1 stands for the whole frame.
    /// ToString hides FrameKey's on purpose: typed as FrameKey the key names its frame, typed as
    /// ViewKey it names the view.
    /// </summary>
    public class ViewKey : FrameKey
    {
        public ViewKey(FrameKey frameKey, int index) : base(frameKey.SampleName, frameKey.FrameIndex)
        {
            Index = index;
        }

        public ViewKey(ViewKey viewKey, int index) : this((FrameKey)viewKey, index)
        {
        }

        public int Index { get; }

        public new string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}[{1}][{2}]", SampleName, FrameIndex, Index);

        /// <summary>A filter selecting this view alone: key='sample[frame][view]' (quotes doubled).</summary>
        public string ToFilterString() => "key='" + ToString().Replace("'", "''") + "'";

        public static new ViewKey Parse(string key)
        {
            var rest = key;
            var index = TakeIndex(ref rest, key);
            return new ViewKey(FrameKey.Parse(rest), index);
        }
    }

    /// <summary>
    /// A view key as listed by the database, with the view's size, its sort value (NaN when the
    /// list is not sorted) and the size of its image. Equality is that of the key.
    /// </summary>
    public class SortedViewKey : ViewKey
    {
        public SortedViewKey(ViewKey viewKey, Size size, double sortValue, Size imageSize) : base(viewKey, viewKey.Index)
        {
            Size = size;
            SortValue = sortValue;
            ImageSize = imageSize;
        }

        public SortedViewKey(ViewKey viewKey) : this(viewKey, Size.Empty, double.NaN, Size.Empty)
        {
        }

        public Size Size { get; }
        public double SortValue { get; }
        public Size ImageSize { get; }
    }
}
