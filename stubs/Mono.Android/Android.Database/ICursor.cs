// Plain stand-in for Mono.Android's Android.Database.ICursor (no Android): rows of a query; the app reads
// only their count.
using Android.Runtime;

namespace Android.Database
{
    [Register ("android/database/Cursor", DoNotGenerateAcw = true)]
    public interface ICursor : IJavaObject
    {
        int Count { get; }
    }
}
