// Plain stand-in for the Google Play services binding's AbstractSafeParcelable (no Android): the base of
// parcelable Firebase peers; each subclass writes itself to a Parcel through Java.
using System;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Common.Internal.SafeParcel
{
    [Register ("com/google/android/gms/common/internal/safeparcel/AbstractSafeParcelable", DoNotGenerateAcw = true)]
    public abstract class AbstractSafeParcelable : Java.Lang.Object
    {
        protected AbstractSafeParcelable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        public abstract void WriteToParcel (Parcel? dest, ParcelableWriteFlags flags);
    }
}
