using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BeldeVia
{
	public static class Extension
	{
        public static byte[] ToArray(this Stream stream)
        {
            // A MemoryStream is copied whole from position zero, whereas other streams are read
            // from their current position to the end.
            if (stream is MemoryStream)
                return ((MemoryStream)stream).ToArray();
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Copies from the current position of src to the end, leaving both streams open.
        /// </summary>
        public static void EfficientCopyTo(this Stream src, Stream dst)
        {
            src.CopyTo(dst);
        }

        /// <summary>
        /// The value as an XPath string literal: in apostrophes, in quotes when it holds an
        /// apostrophe, or joined by concat when it holds both.
        /// </summary>
        internal static string XPathLiteral(string value)
        {
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }
    }
}
