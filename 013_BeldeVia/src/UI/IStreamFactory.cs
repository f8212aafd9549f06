/*
 * Declares a factory that opens the file named by a string and returns it as a Stream.
 */
using System.IO;

namespace BeldeVia.UI
{
	public interface IStreamFactory
	{
		Stream OpenFile(string file);
	}
}
