// Plain stand-in for Mono.Android's Android.Content.ComponentName (no Android): a package and the Java
// class name of one of its components; a component of this app also knows its managed type.
using System;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/ComponentName", DoNotGenerateAcw = true)]
    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName (Context pkg, string cls)
        {
            PackageName = pkg.PackageName;
            ClassName = cls;
            Type = Java.Lang.Class.TypeOf (cls);
        }

        internal ComponentName (Context pkg, Type type) : this (pkg, Java.Lang.Class.FromType (type).Name)
        {
        }

        public string? PackageName { get; }

        public string ClassName { get; }

        internal Type? Type { get; }

        public override bool Equals (object? obj) => obj is ComponentName other && other.PackageName == PackageName && other.ClassName == ClassName;

        public override int GetHashCode () => HashCode.Combine (PackageName, ClassName);

        public override string ToString () => $"{PackageName}/{ClassName}";
    }
}
