// Plain stand-in for Mono.Android's Android.Runtime.JNIEnv (no Android): hands out fake JNI handles,
// keeps a handle->string table so strings round-trip, and a handle->peer table so a handle maps back
// to its managed peer; new peers are made through their (IntPtr, JniHandleOwnership) constructors.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Android.Runtime
{
    public static class JNIEnv
    {
        static readonly object gate = new ();
        static readonly Dictionary<IntPtr, string> strings = new ();
        static readonly Dictionary<IntPtr, WeakReference<IJavaObject>> peers = new ();
        static long lastHandle = 0x1000;

        internal static IntPtr NewHandle () => (IntPtr) System.Threading.Interlocked.Increment (ref lastHandle);

        public static IntPtr NewString (string? text)
        {
            if (text == null)
                return IntPtr.Zero;
            var handle = NewHandle ();
            lock (gate) strings [handle] = text;
            return handle;
        }

        /// <summary>The text of a string made by NewString; null for a null handle or one that is no string.</summary>
        public static string? GetString (IntPtr handle, JniHandleOwnership transfer)
        {
            string? text;
            lock (gate) strings.TryGetValue (handle, out text);
            if (transfer == JniHandleOwnership.TransferLocalRef)
                DeleteLocalRef (handle);
            return text;
        }

        public static void DeleteLocalRef (IntPtr handle)
        {
            lock (gate) strings.Remove (handle);
        }

        public static IntPtr ToLocalJniHandle (IJavaObject? value) => value == null ? IntPtr.Zero : value.Handle;

        internal static void RegisterPeer (IJavaObject peer)
        {
            lock (gate) peers [peer.Handle] = new WeakReference<IJavaObject> (peer);
        }

        /// <summary>What a handle stands for: its string, its live peer, or the bare handle; null for zero.</summary>
        internal static object? ValueOf (IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (gate) {
                if (strings.TryGetValue (handle, out var text))
                    return text;
                if (peers.TryGetValue (handle, out var peer) && peer.TryGetTarget (out var target))
                    return target;
            }
            return handle;
        }

        /// <summary>
        /// The peer of a handle: the live one if it is of the wanted type, else a new one made through
        /// the (IntPtr, JniHandleOwnership) constructor of the type, or of its Invoker when the type is
        /// abstract or an interface.
        /// </summary>
        internal static object? GetObject (IntPtr handle, JniHandleOwnership transfer, Type type)
        {
            if (handle == IntPtr.Zero)
                return null;
            if (ValueOf (handle) is IJavaObject live && type.IsInstanceOfType (live))
                return live;
            var peerType = type.IsAbstract || type.IsInterface
                ? type.Assembly.GetType (type.FullName + "Invoker") ?? throw new NotSupportedException ($"no Invoker for {type}")
                : type;
            var constructor = peerType.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, new [] { typeof (IntPtr), typeof (JniHandleOwnership) })
                ?? throw new NotSupportedException ($"{peerType} has no (IntPtr, JniHandleOwnership) constructor");
            return constructor.Invoke (new object [] { handle, transfer });
        }
    }
}
