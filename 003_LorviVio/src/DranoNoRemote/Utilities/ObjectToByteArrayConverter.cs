/*
 * Marshals an object's fields into a temporary unmanaged buffer of its marshaled size, then copies
 * that buffer into a new byte array. It is the reverse of ByteArrayToObject.
 */
using System.Runtime.InteropServices;

namespace DranoNoRemote.Utilities;

/// <summary>
/// Converts an object to a byte array.
/// WARNING: Check and make sure you're passing an object and not a pointer to an object. Bad things happen if you don't do this.
/// </summary>
public static class ObjectToByteArrayConverter
{
    public static byte[] ObjectToByteArray(object obj)
    {
        int nSize = Marshal.SizeOf(obj);
        byte[] arrBytes = new byte[nSize];

        IntPtr ptr = Marshal.AllocHGlobal(nSize);

        try
        {
            // fDeleteOld is false because the buffer is newly allocated and holds no earlier
            // structure to release.
            Marshal.StructureToPtr(obj, ptr, false);
            Marshal.Copy(ptr, arrBytes, 0, nSize);
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }

        return arrBytes;
    }
}
