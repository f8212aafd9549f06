using System;
using System.Xml;
using System.Xml.Serialization;
using BeldeVia.Logging;

namespace BeldeVia
{
    /// <summary>
    /// RalteFen Version.
    /// </summary>
    public class Version : IVersion
    {
        /// <summary>
        /// All values come from `VersionImpl`; this class only exposes them.
        /// </summary>
        private VersionImpl versionImpl;

        /// <summary>
        /// Create version based on XmlElement
        /// </summary>
        public Version(XmlElement element)
        {
            this.versionImpl = new VersionImpl(element);
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Version()
        {
            // Passes a null element; the values then depend entirely on `VersionImpl`.
            this.versionImpl = new VersionImpl(null);
        }

        /// <summary>
        /// Gets the major version.
        /// </summary>
        /// <value>
        /// Major version.
        /// </value>
        public int Major
        {
            // Reports the binary major version, which is separate from `BrandMajor`, the value
            // used in paths.
            get { return versionImpl.BinaryMajor; }
        }

        /// <summary>
        /// Gets the major brand version.
        /// </summary>
        /// <value>
        /// Major Brand version.
        /// </value>
        public int BrandMajor
        {
            get { return versionImpl.BrandMajor; }
        }

        /// <summary>
        /// Gets the VPDL product path, version independent.
        /// </summary>
        /// <value>
        /// ProductPath.
        /// </value>
        public static string ProductPath
        {
            // Independent of any instance, so it can be used before a version is read.
            get { return "VisionPro Deep Learning"; }
        }

        /// <summary>
        /// Major version used in the names of the bin folder and its environment variable.
        /// </summary>
        public static int MajorForVPDLPath => 2;

        /// <summary>
        /// Gets the VPDL product path including dependent version numbers.
        /// </summary>
        /// <value>
        /// Product path.
        /// </value>
        public string ProductPathForVPDL
        {
            get { return this.versionImpl.ProductPathForVPDL; }
        }

        /// <summary>
        /// Gets the relative path to the bin folder, e.g. VisionPro Deep Learning\11.0\bin\.
        /// </summary>
        /// <value>
        /// Product path.
        /// </value>
        public string RelativeBinPath
        {
            // Uses `BrandMajor`, not `Major`. For example, with BrandMajor 11 and Minor 0 this
            // gives "VisionPro Deep Learning\11.0\bin\".
            get { return $"{ProductPath}\\{BrandMajor}.{Minor}\\bin\\"; }
        }

        /// <summary>
        /// Gets the minor version.
        /// </summary>
        /// <value>
        /// Minor version.
        /// </value>
        public int Minor
        {
            get { return versionImpl.Minor; }
        }

        /// <summary>
        /// Gets the revision.
        /// </summary>
        /// <value>
        /// Revision.
        /// </value>
        public int Revision
        {
            get { return versionImpl.Revision; }
        }

        /// <summary>
        /// Gets the build.
        /// </summary>
        /// <value>
        /// Build.
        /// </value>
        public int Build
        {
            get { return versionImpl.Build; }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// Type.
        /// </value>
        public string Type
        {
            get { return versionImpl.Type; }
        }

        /// <summary>
        /// Normally written as: Major.Minor.Revision.Build.Type.
        /// </summary>
        /// <returns>
        /// A version string.
        /// </returns>
        public override string ToString()
        {
            // The format is decided by `VersionImpl`, not assembled from the properties above.
            return versionImpl.FullVersionStr;
        }
    }
}
