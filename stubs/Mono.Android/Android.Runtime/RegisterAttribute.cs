// Plain stand-in for Mono.Android's Android.Runtime.RegisterAttribute (no Android):
// ties a managed member to its Java name, JNI signature and connector.
using System;

namespace Android.Runtime
{
    [AttributeUsage (AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute (string name)
        {
            Name = name;
        }

        public RegisterAttribute (string name, string signature, string connector) : this (name)
        {
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }

        public string? Signature { get; }

        public string? Connector { get; }

        public bool DoNotGenerateAcw { get; set; }
    }
}
