// Plain stand-in for Mono.Android's Org.Json.JSONObject (no Android): only the peer type is used.
using System;
using Android.Runtime;

namespace Org.Json
{
    [Register ("org/json/JSONObject", DoNotGenerateAcw = true)]
    public class JSONObject : Java.Lang.Object
    {
        protected JSONObject (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
