/*
 * Wraps the work delegate in a new ProgressControl; the two overloads differ only in whether the
 * delegate also receives a CancellationToken.
 */
using System.Threading;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
	public class ProgressControlFactory : IProgressControlFactory
	{
		public IProgressControl Create(System.Action<IProgressControl, CancellationToken> run)
		{
			return new ProgressControl(run);
		}

		public IProgressControl Create(System.Action<IProgressControl> run)
		{
			return new ProgressControl(run);
		}
	}
}
