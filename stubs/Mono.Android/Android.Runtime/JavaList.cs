// Plain stand-in for Mono.Android's Android.Runtime.JavaList<T> (no Android): moves a list between
// managed code and a java.util.List through the recorded calls an ArrayList/List would receive.
using System;
using System.Collections.Generic;
using Java.Interop;

namespace Android.Runtime
{
    public class JavaList<T>
    {
        public static unsafe IntPtr ToLocalJniHandle (IList<T>? items)
        {
            if (items == null)
                return IntPtr.Zero;
            var handle = JNIEnv.NewHandle ();
            JavaCalls.Record ("java/util/ArrayList", "()V", handle, null);
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            foreach (var item in items) {
                __args [0] = new JniArgumentValue (item is IJavaObject peer ? peer.Handle : IntPtr.Zero);
                JavaCalls.Record ("java/util/ArrayList", "add.(Ljava/lang/Object;)Z", handle, __args);
            }
            return handle;
        }

        public static unsafe IList<T>? FromJniHandle (IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle == IntPtr.Zero)
                return null;
            var items = new List<T> ();
            // size() answers zero when no Java runs, so the list read from Java is empty.
            int size = (int) JavaCalls.Record ("java/util/List", "size.()I", handle, null);
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            for (int i = 0; i < size; i++) {
                __args [0] = new JniArgumentValue (i);
                var item = JavaCalls.Record ("java/util/List", "get.(I)Ljava/lang/Object;", handle, __args);
                items.Add ((T) JNIEnv.GetObject (item, JniHandleOwnership.TransferLocalRef, typeof (T))!);
            }
            return items;
        }
    }
}
