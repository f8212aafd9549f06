/*
 * Builds a version from an XML element's major, minor, revision, build and type attributes, or
 * from the executing assembly's version when the element is null (as in a default struct).
 * ToString joins the parts with dots.
 */
using System;
using System.Xml;
using System.Reflection;

namespace BeldeVia
{
  public struct Version : IVersion
  {
    public Version(XmlElement element)
    {
      this.element = element;
    }

    /// <summary>
    /// With an element, a missing or non-numeric attribute makes int.Parse throw.
    /// </summary>
    public int Major { get { return element == null ? Assembly.GetExecutingAssembly().GetName().Version.Major : int.Parse(element.GetAttribute("major")); } }

    public static int MajorForVPDLPath { get => 2; }

    public static string ProductPathForVPDL { get => "Cognex VisionPro Deep Learning"; }

    public int Minor { get { return element == null ? Assembly.GetExecutingAssembly().GetName().Version.Minor : int.Parse(element.GetAttribute("minor")); } }

    public int Revision { get { return element == null ? Assembly.GetExecutingAssembly().GetName().Version.Build : int.Parse(element.GetAttribute("revision")); } }

    public int Build
    {
      get
      {
        if (element == null) return Assembly.GetExecutingAssembly().GetName().Version.Revision;
        try
        {
          // Unlike the other numbers, Build gives 0 when the attribute is absent, empty or
          // unparsable.
          return element.GetAttribute("build").Length > 0 ? int.Parse(element.GetAttribute("build")) : 0;
        }
        catch (Exception)
        {
          return 0;
        }
      }
    }

    public string Type { get { return element == null ? "" : element.GetAttribute("type"); } }

    public override string ToString()
    {
      // For example, major 2, minor 1, revision 0, build 5 and type beta give 2.1.0.5.beta. With
      // no type, the result ends at the build number.
      var s = string.Format("{0}.{1}.{2}.{3}", Major, Minor, Revision, Build);

      if (Type.Length > 0)
        s += "." + Type;

      return s;
    }
    private XmlElement element;
  }
}
