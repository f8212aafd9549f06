/*
 * Shapes read and written by XmlSerializer for a stream listing: a streams root holds stream
 * elements, whose attributes map to the properties, with an optional sample_titles element holding
 * indexed sample_title entries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BeldeVia
{
  public class StreamModel
  {
    [XmlAttribute("id")]
    public string Id { get; set; }

    /// <summary>
    /// XmlSerializer reads this attribute as a Guid, so text that is not a GUID makes
    /// deserialization fail.
    /// </summary>
    [XmlAttribute("uuid")]
    public Guid UUID { get; set; }

    [XmlAttribute("sample_name_regex")]
    public string SampleNameRegex { get; set; }

    [XmlAttribute("frame_window")]
    public string FrameWindow { get; set; }

    [XmlAttribute("busy")]
    public bool Busy { get; set; }

    [XmlAttribute("ready")]
    public bool Ready { get; set; }

    [XmlElement("sample_titles")]
    public SampleTitles SampleTitles { get; set; }
  }

  [XmlRoot("streams")]
  public class StreamListModel
  {
    /// <summary>
    /// Repeated stream elements sit directly under the root, with no wrapper element.
    /// </summary>
    [XmlElement("stream")]
    public List<StreamModel> Streams { get; set; }
  }

  public class SampleTitles
  {
    [XmlElement("sample_title")]
    public List<SampleTitle> SampleTitleList { get; set; }
  }

  public class SampleTitle
  {
    [XmlAttribute("index")]
    public int Index { get; set; }

    [XmlAttribute("title")]
    public string Title { get; set; }
  }
}
