// Plain stand-in for Java.Interop's JniPeerMembers and its instance/static method and field tables
// (part of the Android runtime, no Android): each invocation is recorded in JavaCalls instead of reaching Java.
using System;
using Android.Runtime;

namespace Java.Interop
{
    public class JniPeerMembers
    {
        JniType? jniPeerType;

        public JniPeerMembers (string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods (this);
            StaticMethods = new JniStaticMethods (this);
            StaticFields = new JniStaticFields (this);
        }

        public string JniPeerTypeName { get; }

        public Type ManagedPeerType { get; }

        public JniType JniPeerType => jniPeerType ??= new JniType (JniPeerTypeName);

        public JniInstanceMethods InstanceMethods { get; }

        public JniStaticMethods StaticMethods { get; }

        public JniStaticFields StaticFields { get; }

        public sealed unsafe class JniInstanceMethods
        {
            readonly JniPeerMembers members;

            internal JniInstanceMethods (JniPeerMembers members) => this.members = members;

            /// <summary>
            /// Every instance call goes to JavaCalls.Record with the peer's type name, the member
            /// string and the caller's handle, and Record's return value becomes the JNI result; no
            /// Java code runs, unlike Java.Interop.
            /// </summary>
            IntPtr Call (string encodedMember, IJavaObject self, JniArgumentValue* parameters) =>
                JavaCalls.Record (members.JniPeerTypeName, encodedMember, self.Handle, parameters);

            // Allocates the Java object; its constructor runs (and is recorded) in FinishCreateInstance.
            public JniObjectReference StartCreateInstance (string constructorSignature, Type declaringType, JniArgumentValue* parameters) =>
                new JniObjectReference (JNIEnv.NewHandle ());

            public void FinishCreateInstance (string constructorSignature, IJavaObject self, JniArgumentValue* parameters) =>
                Call (constructorSignature, self, parameters);

            public JniObjectReference InvokeVirtualObjectMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => new JniObjectReference (Call (encodedMember, self, parameters));
            public JniObjectReference InvokeNonvirtualObjectMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => new JniObjectReference (Call (encodedMember, self, parameters));
            public JniObjectReference InvokeAbstractObjectMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => new JniObjectReference (Call (encodedMember, self, parameters));

            public void InvokeVirtualVoidMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call (encodedMember, self, parameters);
            public void InvokeNonvirtualVoidMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call (encodedMember, self, parameters);
            public void InvokeAbstractVoidMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call (encodedMember, self, parameters);

            // No Java runs here, so primitive results are the JNI zero value.
            public bool InvokeVirtualBooleanMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call (encodedMember, self, parameters) != IntPtr.Zero;
            public bool InvokeNonvirtualBooleanMethod (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => Call (encodedMember, self, parameters) != IntPtr.Zero;
            public int InvokeNonvirtualInt32Method (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (int) Call (encodedMember, self, parameters);
            public long InvokeAbstractInt64Method (string encodedMember, IJavaObject self, JniArgumentValue* parameters) => (long) Call (encodedMember, self, parameters);
        }

        public sealed unsafe class JniStaticMethods
        {
            readonly JniPeerMembers members;

            internal JniStaticMethods (JniPeerMembers members) => this.members = members;

            public JniObjectReference InvokeObjectMethod (string encodedMember, JniArgumentValue* parameters) =>
                new JniObjectReference (JavaCalls.Record (members.JniPeerTypeName, encodedMember, IntPtr.Zero, parameters));

            public void InvokeVoidMethod (string encodedMember, JniArgumentValue* parameters) =>
                JavaCalls.Record (members.JniPeerTypeName, encodedMember, IntPtr.Zero, parameters);
        }

        public sealed unsafe class JniStaticFields
        {
            readonly JniPeerMembers members;

            internal JniStaticFields (JniPeerMembers members) => this.members = members;

            /// <summary>
            /// A static field read is recorded like a method call with a zero self handle, unlike
            /// Java.Interop, which reads the field through JNI.
            /// </summary>
            public JniObjectReference GetObjectValue (string encodedMember) =>
                new JniObjectReference (JavaCalls.Record (members.JniPeerTypeName, encodedMember, IntPtr.Zero, null));
        }
    }
}
