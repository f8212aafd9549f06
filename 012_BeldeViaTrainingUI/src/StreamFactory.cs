/*
 * Opens files either fully buffered in memory or as a live FileStream with the mode, access and
 * sharing the caller chooses.
 */
using System.IO;

namespace BeldeVia.Training.UI
{
	public class StreamFactory : IStreamFactory
	{
		public Stream OpenFileForReading(string file)
		{
			var stream = new MemoryStream();

			using (var fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
			{
				fileStream.CopyTo(stream);
			}

			// Rewinding after the copy lets callers read from the start, and the file handle is
			// already closed at this point.
			stream.Position = 0;

			return stream;
		}

		public Stream OpenFile(string file, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
		{
			return new FileStream(file, fileMode, fileAccess, fileShare);
		}
	}
}
