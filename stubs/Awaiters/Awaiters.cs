// Replacement of the outside async helper: `await Awaiters.NextFrame` resumes in a later frame, by
// posting the continuation to the engine thread's SynchronizationContext (run during the next frame).
using System;
using System.Runtime.CompilerServices;
using System.Threading;

public static class Awaiters
{
    public static NextFrameAwaitable NextFrame => new NextFrameAwaitable();

    public readonly struct NextFrameAwaitable : INotifyCompletion
    {
        public NextFrameAwaitable GetAwaiter() => this;
        public bool IsCompleted => false;
        public void GetResult() { }
        public void OnCompleted(Action continuation)
        {
            var context = SynchronizationContext.Current;
            if (context != null) context.Post(_ => continuation(), null);
            else ThreadPool.QueueUserWorkItem(_ => continuation());
        }
    }
}
