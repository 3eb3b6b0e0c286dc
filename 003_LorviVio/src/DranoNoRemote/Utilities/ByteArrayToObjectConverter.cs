/*
 * Copies a byte array into unmanaged memory and marshals it back as an instance of T. The
 * unmanaged layout size of T decides how many bytes are read from the start of the array.
 */
using System.Runtime.InteropServices;

namespace DranoNoRemote.Utilities;

/// <summary>
/// Converts a byte array to an object.
/// WARNING: Check and make sure you're passing an object and not a pointer to an object. Bad things happen if you don't do this.
/// </summary>
public static class ByteArrayToObjectConverter
{
    public static T ByteArrayToObject<T>(byte[] arrBytes)
    {
        try
        {
            T obj = (T)Activator.CreateInstance(typeof(T));

            // The array must hold at least nSize bytes. Extra bytes are ignored, and too few make
            // Marshal.Copy throw, which is reported through the wrapping exception.
            int nSize = Marshal.SizeOf<T>(obj);
            IntPtr ptr = Marshal.AllocHGlobal(nSize);

            Marshal.Copy(arrBytes, 0, ptr, nSize);

            obj = (T)Marshal.PtrToStructure(ptr, obj.GetType());
            Marshal.FreeHGlobal(ptr);

            return obj;
        }
        catch (Exception ex)
        {
            throw new Exception($"Error converting byte array to object\nTargetObject: {typeof(T)}\nException:\n{ex}");
        }
    }
}
