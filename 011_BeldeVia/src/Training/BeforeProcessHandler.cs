using System.Collections.Generic;

namespace BeldeVia.Training
{
	/// <summary>
	/// Called by the node when failed views are processed.
	/// </summary>
	/// <param name="viewsToBeProcessed">The views, which should be processed.</param>
	public delegate void BeforeProcessHandler(IEnumerable<ViewKey> viewsToBeProcessed);
}
