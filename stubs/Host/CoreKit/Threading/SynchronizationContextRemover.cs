// Stand-in for the host editor's TELTATRO.CoreKit.Threading library: leaving the current
// synchronization context.
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace TELTATRO.CoreKit.Threading
{
    /// <summary>
    /// Awaiting it runs the rest of the method without the current SynchronizationContext.
    /// </summary>
    public struct SynchronizationContextRemover : INotifyCompletion
    {
        public bool IsCompleted => SynchronizationContext.Current == null;

        public SynchronizationContextRemover GetAwaiter() => this;

        public void GetResult()
        {
        }

        public void OnCompleted(Action continuation)
        {
            var previous = SynchronizationContext.Current;
            try
            {
                SynchronizationContext.SetSynchronizationContext(null);
                continuation();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }
}
