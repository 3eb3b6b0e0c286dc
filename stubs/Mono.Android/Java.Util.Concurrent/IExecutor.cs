// Plain stand-in for Mono.Android's Java.Util.Concurrent.IExecutor (no Android): only the peer type
// is used, so it has no members; its Invoker wraps an executor handle coming from Java.
using System;
using Android.Runtime;

namespace Java.Util.Concurrent
{
    [Register ("java/util/concurrent/Executor", DoNotGenerateAcw = true)]
    public interface IExecutor : IJavaObject
    {
    }

    [Register ("java/util/concurrent/Executor", DoNotGenerateAcw = true)]
    internal sealed class IExecutorInvoker : Java.Lang.Object, IExecutor
    {
        public IExecutorInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }
    }
}
