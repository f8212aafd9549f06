/*
 * Reads image properties from an XML element's attributes on every access, with no caching. The
 * size attribute has the form "WIDTHxHEIGHT".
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
        /// "640x480" splits on 'x' to give Width 640 and Height 480.
        /// </summary>
        public int Width => int.Parse(element.GetAttribute("size").Split('x')[0]);

        public int Height => int.Parse(element.GetAttribute("size").Split('x')[1]);

        public int Channels => int.Parse(element.GetAttribute("channels"));

        public int BitsPerChannel => int.Parse(element.GetAttribute("depth"));

        public string Filename
        {
            get
            {
                // Returns null rather than an empty string when the attribute is absent.
                if (!element.HasAttribute("filename"))
                    return null;
                else
                    return element.GetAttribute("filename");
            }
        }

        public override string ToString()
        {
            return string.Format(Resources._0x1Pixel2x3bit, Width, Height, Channels, BitsPerChannel);
        }
    }
}
