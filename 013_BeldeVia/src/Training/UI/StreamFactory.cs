/*
 * Opens files as streams. One method reads a whole file into memory and closes the file, and the
 * other returns a live FileStream with the caller's mode, access and sharing.
 */
using System.IO;

namespace BeldeVia.Training.UI
{
    public class StreamFactory : IStreamFactory
    {
        public Stream OpenFileForReading(string file)
        {
            //Wraps in a MemoryStream so that we can dispose the FileStream.
            var memoryStream = new MemoryStream();
            using (var fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                fileStream.CopyTo(memoryStream);
            }
            // Rewinds after the copy, otherwise readers would start at the end and see no data.
            memoryStream.Position = 0;

            return memoryStream;
        }


        public Stream OpenFile(string file, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
        {
            return new FileStream(file, fileMode, fileAccess, fileShare);
        }
    }
}
