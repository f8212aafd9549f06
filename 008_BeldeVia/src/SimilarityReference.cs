/*
 * Turns an XML reference element into a tag plus decoded thumbnail bytes, exposing them as a new
 * image on each read.
 */
using System;
using System.IO;
using System.Xml;
using BeldeVia.Local;

namespace BeldeVia
{
    internal class SimilarityReference : ISimilarityReference
    {
        private readonly byte[] _ThumbnailData;

        public string Tag { get; }

        public IImage Thumbnail => new FormsImage(new MemoryStream(this._ThumbnailData));

        private SimilarityReference(string tag, byte[] data)
        {
            this.Tag = tag;
            this._ThumbnailData = data;
        }

        internal static ISimilarityReference Load(XmlElement element)
        {
            // Drops the first 22 characters of the xlink href before Base64 decoding; a shorter
            // value makes Substring throw.
            byte[] data = Convert.FromBase64String(element.GetAttribute("href", "http://www.w3.org/1999/xlink").Substring(22));

            return new SimilarityReference(element.GetAttribute("tag"), data);
        }
    }
}
