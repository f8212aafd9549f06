using System.Collections.Generic;
using System.Linq;
using Cognex.VisionPro;

namespace BeldeVia.VisionPro.Records
{
    /// <summary>
    /// A node of the result tree: a label (Annotation), the content it shows and its sub-records.
    /// A hidden record keeps its graphic but hands out no graphic as Content; images stay.
    /// </summary>
    public class Record : ICogRecord
    {
        private object _content;

        public Record(object content, string annotation)
        {
            _content = content;
            Annotation = annotation;
        }

        public string Annotation { get; set; }

        public object Content
        {
            get => GraphicsVisible || !(_content is ICogGraphic) ? _content : null;
            set => _content = value;
        }

        public IList<ICogRecord> SubRecords { get; } = new List<ICogRecord>();

        public bool GraphicsVisible { get; private set; } = true;

        public void SetGraphicVisibility(bool visible)
        {
            GraphicsVisible = visible;
        }

        public virtual void SetGraphicVisibilityForSelfAndSubRecords(bool visible)
        {
            SetGraphicVisibility(visible);
            foreach (var record in SubRecords.OfType<Record>())
            {
                record.SetGraphicVisibilityForSelfAndSubRecords(visible);
            }
        }
    }
}
