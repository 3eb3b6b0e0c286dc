// Plain stand-in for Mono.Android's Android.Runtime.GeneratedEnumAttribute (no Android): marks a parameter
// or return value whose Java int was bound as an enum.
using System;

namespace Android.Runtime
{
    [AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
