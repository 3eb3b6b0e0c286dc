// Recorder of the plain Android runtime stand-in (Mono.Android / Java.Interop, no Android): every call
// that would reach Java is kept here with its JNI class, member name, signature and argument values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Runtime;

namespace Java.Interop
{
    public sealed class JavaCall
    {
        internal JavaCall (string type, string name, string signature, IntPtr self, object?[] arguments, IntPtr result)
        {
            Type = type;
            Name = name;
            Signature = signature;
            Self = self;
            Arguments = arguments;
            Result = result;
        }

        /// <summary>JNI name of the Java class, e.g. com/google/firebase/auth/PhoneAuthProvider.</summary>
        public string Type { get; }

        /// <summary>Method or field name; "&lt;init&gt;" for a constructor.</summary>
        public string Name { get; }

        /// <summary>JNI signature of the method, or the field's type.</summary>
        public string Signature { get; }

        /// <summary>Handle of the receiver; zero for a static member.</summary>
        public IntPtr Self { get; }

        /// <summary>A Java string as string, a primitive as bool/int/long, another object as its managed peer (or bare handle), null as null.</summary>
        public IReadOnlyList<object?> Arguments { get; }

        /// <summary>The fresh handle handed back for an object result; zero otherwise.</summary>
        public IntPtr Result { get; }

        public override string ToString ()
        {
            var text = new StringBuilder (Type).Append ('.').Append (Name);
            if (Signature.StartsWith ('('))
                text.Append (Signature).Append (" (").Append (string.Join (", ", Arguments.Select (Format))).Append (')');
            else
                text.Append (' ').Append (Signature);
            if (Self != IntPtr.Zero)
                text.Append ($" on 0x{Self:x}");
            if (Result != IntPtr.Zero)
                text.Append ($" -> 0x{Result:x}");
            return text.ToString ();
        }

        static string Format (object? value) => value switch {
            null => "null",
            string s => "\"" + s + "\"",
            bool b => b ? "true" : "false",
            IJavaObject peer => $"{peer.GetType ().Name}@0x{peer.Handle:x}",
            IntPtr handle => $"0x{handle:x}",
            _ => value.ToString () ?? "",
        };
    }

    public static class JavaCalls
    {
        static readonly List<JavaCall> calls = new ();

        public static IReadOnlyList<JavaCall> Recorded {
            get { lock (calls) return calls.ToArray (); }
        }

        /// <summary>Raised for each call a hand-written stand-in class records, so the phone's host can act on it.</summary>
        public static event Action<JavaCall>? Called;

        public static void Clear ()
        {
            lock (calls) calls.Clear ();
        }

        /// <summary>
        /// Records one call. encodedMember is "name.signature" for a method or field, or the bare
        /// signature for a constructor. An object result gets a fresh handle; anything else returns zero.
        /// </summary>
        internal static unsafe IntPtr Record (string type, string encodedMember, IntPtr self, JniArgumentValue* parameters)
        {
            int dot = encodedMember.IndexOf ('.');
            string name = dot < 0 ? "<init>" : encodedMember.Substring (0, dot);
            string signature = encodedMember.Substring (dot + 1);
            var types = ParameterTypes (signature);
            var arguments = new object?[types.Count];
            for (int i = 0; i < types.Count; i++)
                arguments [i] = Read (types [i], parameters [i].Value);
            string returns = signature.Substring (signature.IndexOf (')') + 1);
            IntPtr result = dot >= 0 && returns [0] is 'L' or '[' ? JNIEnv.NewHandle () : IntPtr.Zero;
            var call = new JavaCall (type, name, signature, self, arguments, result);
            lock (calls) calls.Add (call);
            return result;
        }

        /// <summary>
        /// Records one call made by a hand-written stand-in class (Android framework, AndroidX) with its
        /// managed argument values; encodedMember is "name.signature" as above.
        /// </summary>
        public static void Record (string type, string encodedMember, IJavaObject? self, params object?[] arguments)
        {
            int dot = encodedMember.IndexOf ('.');
            var call = new JavaCall (type, dot < 0 ? "<init>" : encodedMember.Substring (0, dot), encodedMember.Substring (dot + 1), self?.Handle ?? IntPtr.Zero, arguments, IntPtr.Zero);
            lock (calls) calls.Add (call);
            Called?.Invoke (call);
        }

        static List<string> ParameterTypes (string signature)
        {
            var types = new List<string> ();
            if (!signature.StartsWith ('('))
                return types;
            for (int i = 1; signature [i] != ')';) {
                int start = i;
                while (signature [i] == '[')
                    i++;
                i = signature [i] == 'L' ? signature.IndexOf (';', i) + 1 : i + 1;
                types.Add (signature.Substring (start, i - start));
            }
            return types;
        }

        static object? Read (string type, long value) => type switch {
            "Z" => value != 0,
            "I" => (int) value,
            "J" => value,
            _ when type [0] is 'L' or '[' => JNIEnv.ValueOf ((IntPtr) value),
            _ => value,
        };
    }
}
