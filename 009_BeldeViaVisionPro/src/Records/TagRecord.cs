using Cognex.VisionPro;

namespace BeldeVia.VisionPro.Records
{
    /// <summary>
    /// A record for one tag of a Green view: its label graphic, placed at Anchor, annotated with the tag name.
    /// </summary>
    public class TagRecord : Record
    {
        public TagRecord(ITag tag, IView view, ICreateGreenToolGraphics graphicsCreator)
            : base(null, tag.Name)
        {
            Score = tag.Score;
            Graphic = graphicsCreator.CreateTagGraphic(tag, view, out var anchor);
            Anchor = anchor;
            Content = Graphic;
        }

        public double Score { get; }

        public ICogGraphic Graphic { get; }

        public Point Anchor { get; }
    }
}
