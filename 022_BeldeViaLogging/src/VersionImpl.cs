/*
 * Reads version numbers from an XML element's major, minor, revision, build and type attributes.
 * It falls back to the executing assembly's version when the element is null or any parse fails.
 * It then derives a brand major and a dotted version string.
 */
using System;
using System.Reflection;
using System.Xml;

namespace BeldeVia.Logging
{
    public class VersionImpl
    {
        private readonly XmlElement element;

        public readonly int BinaryMajor;
        public readonly int BrandMajor;
        public readonly int Minor;
        public readonly int Revision;
        public readonly int Build;
        public readonly string Type;
        public readonly string FullVersionStr;

        public string ProductPathForVPDL => "Cognex VisionPro Deep Learning";

        public VersionImpl(XmlElement element)
        {
            this.element = element;

            var createdUsingElement = false;
            if (element != null)
            {
                try
                {
                    // A missing attribute yields an empty string, so int.Parse throws and the
                    // catch switches to the fallback.
                    BinaryMajor = int.Parse(element.GetAttribute("major"));
                    Minor = int.Parse(element.GetAttribute("minor"));
                    Revision = int.Parse(element.GetAttribute("revision"));
                    Build = element.GetAttribute("build").Length > 0
                        ? int.Parse(element.GetAttribute("build"))
                        : 0;
                    Type = element.GetAttribute("type");
                    createdUsingElement = true;
                }
                catch (Exception)
                {
                    createdUsingElement = false;
                }
            }

            if (!createdUsingElement)
            {
                var v = Assembly.GetExecutingAssembly().GetName().Version;
                BinaryMajor = v.Major;
                Minor = v.Minor;
                Revision = v.Build;
                Build = v.Revision;
                Type = "";
            }

            // Example: BinaryMajor 9 gives BrandMajor 5.
            BrandMajor = BinaryMajor - 4;
            FullVersionStr = $"{BinaryMajor}.{Minor}.{Revision}.{Build}";
            // A non-empty Type is appended after a dot, for example "9.1.2.3.<type>".
            if (Type.Length > 0)
            {
                FullVersionStr += "." + Type;
            }
        }

        public VersionImpl() : this(null)
        {
        }
    }
}
