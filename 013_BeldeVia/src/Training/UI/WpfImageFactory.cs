/*
 * Creates a WpfImage from a stream, handing the stream straight to its constructor.
 */
using System.IO;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    public class WpfImageFactory : IImageFactory
    {
        public IImage Create(Stream stream)
        {
            return new WpfImage(stream);
        }
    }
}
