using System.IO.Compression;

namespace LorviVio.Utilities;

/// <summary>
/// Decompresses the files operators send compressed (emCompress), under the name the app gives the
/// Android decoder. Which of emCompress's codecs the operators use is not known from the app; this
/// decodes raw DEFLATE.
/// </summary>
public static class emCompressAndroid
{
    /// <summary>
    /// Decompresses srcLen bytes of src into dst, at most dstLen bytes, and returns how many it wrote.
    /// </summary>
    public static uint DeCompress(byte[] src, uint srcLen, byte[] dst, uint dstLen)
    {
        using var deflate = new DeflateStream(new MemoryStream(src, 0, (int)srcLen), CompressionMode.Decompress);
        uint written = 0;
        int read;
        while (written < dstLen && (read = deflate.Read(dst, (int)written, (int)(dstLen - written))) > 0)
            written += (uint)read;
        return written;
    }
}

/// <summary>
/// The same decoder under the name the app gives the iOS one.
/// </summary>
public static class emCompressiOS
{
    public static uint DeCompress(byte[] src, uint srcLen, byte[] dst, uint dstLen) =>
        emCompressAndroid.DeCompress(src, srcLen, dst, dstLen);
}
