/*
 * Reads image metadata from one image_info element on demand, parsing each attribute again at
 * every access.
 */
using System.Xml;
using BeldeVia.Properties;

namespace BeldeVia
{
    internal class ImageInfo : IImageInfo
    {
        private XmlElement element;

        internal ImageInfo(XmlElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// size holds width and height joined by x, e.g. "640x480" gives Width 640 and Height 480.
        /// </summary>
        public int Width => int.Parse(element.GetAttribute("size").Split(new char[] { 'x' })[0]);

        public int Height => int.Parse(element.GetAttribute("size").Split(new char[] { 'x' })[1]);

        public int Channels => int.Parse(element.GetAttribute("channels"));

        public int BitsPerChannel => int.Parse(element.GetAttribute("depth"));

        /// <summary>
        /// Null, not an empty string, when the attribute is absent.
        /// </summary>
        public string Filename => !element.HasAttribute("filename") ? null : element.GetAttribute("filename");

        public override string ToString()
        {
            return string.Format(Resources._0x1Pixel2x3bit, Width, Height, Channels, BitsPerChannel);
        }
    }
}
