/*
 * Value types that XmlSerializer maps onto a database_summary document: per-tag statistics, totals
 * and averages under tags, and the tool's exclusive flag. Counts and scores are kept as raw
 * attribute strings, so deserialization does no numeric parsing.
 */
using System.Xml.Serialization;

namespace BeldeVia.Training
{
    [XmlRoot("database_summary")]
    public struct SummaryModel
    {
        [XmlElement("tags")]
        public SummaryTags Tags { get; set; }

        [XmlElement("tool")]
        public SummaryTool Tool { get; set; }
    }

    public struct SummaryTool
    {
        /// <summary>
        /// XmlSerializer reads this attribute as an xs:boolean, so both true/false and 1/0 are
        /// accepted.
        /// </summary>
        [XmlAttribute("exclusive")]
        public bool Exclusive { get; set; }
    }

    public struct SummaryTags
    {
        private SummaryTag[] _tags;

        /// <summary>
        /// Because XmlElement is on an array property, each tag element sits directly under tags
        /// with no wrapper element.
        /// </summary>
        [XmlElement("tag")]
        public SummaryTag[] Tags
        {
            // A default struct leaves _tags null, so the getter substitutes an empty array and
            // callers can iterate without a null check.
            get => _tags ?? (new SummaryTag[] { });
            set => _tags = value;
        }

        [XmlElement("total")]
        public SummaryTagsTotal Total { get; set; }

        [XmlElement("avg")]
        public SummaryTagsAverage Avg { get; set; }
    }

    /// <summary>
    /// Unlike SummaryTagsAverage, the totals also carry found, trained and labeled counts.
    /// </summary>
    public struct SummaryTagsTotal
    {
        [XmlAttribute("found")]
        public string Found { get; set; }

        [XmlAttribute("trained")]
        public string Trained { get; set; }

        [XmlAttribute("labeled")]
        public string Labeled { get; set; }

        [XmlAttribute("not_classified")]
        public string NotClassified { get; set; }

        [XmlAttribute("recall")]
        public string Recall { get; set; }

        [XmlAttribute("precision")]
        public string Precision { get; set; }

        /// <summary>
        /// The hyphenated attribute name f-score is valid in XML but not as a C# identifier, so it
        /// maps onto FScore.
        /// </summary>
        [XmlAttribute("f-score")]
        public string FScore { get; set; }
    }

    public struct SummaryTagsAverage
    {
        [XmlAttribute("not_classified")]
        public string NotClassified { get; set; }

        [XmlAttribute("recall")]
        public string Recall { get; set; }

        [XmlAttribute("precision")]
        public string Precision { get; set; }

        [XmlAttribute("f-score")]
        public string FScore { get; set; }
    }

    /// <summary>
    /// A single tag has a name and a color, but no precision attribute.
    /// </summary>
    public struct SummaryTag
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("color")]
        public string Color { get; set; }

        [XmlAttribute("found")]
        public string Found { get; set; }

        [XmlAttribute("trained")]
        public string Trained { get; set; }

        [XmlAttribute("labeled")]
        public string Labeled { get; set; }

        [XmlAttribute("not_classified")]
        public string NotClassified { get; set; }

        [XmlAttribute("recall")]
        public string Recall { get; set; }

        [XmlAttribute("f-score")]
        public string FScore { get; set; }
    }
}
