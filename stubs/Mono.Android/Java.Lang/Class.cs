// Plain stand-in for Mono.Android's Java.Lang.Class (no Android): the Java class of a managed type, named
// as the Android build names it: the [Register] name, else the Name given in the component attribute, else
// the lower-cased namespace and the type name. Types named this way are found again by that name.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
    [Register ("java/lang/Class", DoNotGenerateAcw = true)]
    public sealed class Class : Object
    {
        static readonly Dictionary<string, Type> types = new ();

        Class (string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static Class FromType (System.Type type)
        {
            string? name = type.GetCustomAttribute<RegisterAttribute> (false)?.Name.Replace ('/', '.')
                ?? type.GetCustomAttribute<Android.App.BroadcastReceiverAttribute> (false)?.Name
                ?? type.GetCustomAttribute<Android.App.ServiceAttribute> (false)?.Name
                ?? type.GetCustomAttribute<Android.App.ActivityAttribute> (false)?.Name;
            name ??= type.Namespace?.ToLowerInvariant () + "." + type.Name;
            lock (types) types [name] = type;
            return new Class (name);
        }

        internal static System.Type? TypeOf (string name)
        {
            lock (types) return types.TryGetValue (name, out var type) ? type : null;
        }
    }
}
