/*
 * Wraps a work delegate in a new ProgressControl. One overload takes a delegate that also receives
 * a cancellation token, and the other takes one without it.
 */
using System;
using System.Threading;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    public class ProgressControlFactory : IProgressControlFactory
    {
        public IProgressControl Create(Action<IProgressControl, CancellationToken> run)
        {
            return new ProgressControl(run);
        }

        public IProgressControl Create(Action<IProgressControl> run)
        {
            return new ProgressControl(run);
        }
    }
}
