// The phone's image work that plain net10.0 leaves unimplemented: a picked file's FileResult.OpenReadAsync (whose
// platform body throws) opens the file, and Microsoft.Maui.Graphics' PlatformImage.Downsize (which throws
// PlatformNotSupportedException here) is handed on to SkiaSharp, which decodes the image, shrinks it and gives PNG
// bytes back as a PlatformImage (whose SaveAsync as PNG writes them). Both are patched at run time (Lib.Harmony).
using HarmonyLib;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Storage;
using SkiaSharp;

namespace Host;

static class PhoneImages
{
    static bool s_installed;

    public static void Install()
    {
        if (s_installed)
            return;
        s_installed = true;
        var harmony = new Harmony("stubs.Host.PhoneImages");
        harmony.Patch(AccessTools.Method(typeof(FileBase), "PlatformOpenReadAsync"), new HarmonyMethod(typeof(PhoneImages), nameof(OpenRead)));
        harmony.Patch(AccessTools.Method(typeof(PlatformImage), nameof(PlatformImage.Downsize), [typeof(float), typeof(bool)]),
            new HarmonyMethod(typeof(PhoneImages), nameof(Downsize)));
    }

    static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
    {
        __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
        return false;
    }

    /// <summary>Shrinks the image so its longer side is at most maxWidthOrHeight, keeping its aspect ratio.</summary>
    static bool Downsize(PlatformImage __instance, float maxWidthOrHeight, bool disposeOriginal, ref Microsoft.Maui.Graphics.IImage __result)
    {
        using var bitmap = SKBitmap.Decode(__instance.Bytes) ?? throw new InvalidDataException("The file is no image.");
        var scale = Math.Min(1f, maxWidthOrHeight / Math.Max(bitmap.Width, bitmap.Height));
        var size = new SKImageInfo(Math.Max(1, (int)Math.Round(bitmap.Width * scale)), Math.Max(1, (int)Math.Round(bitmap.Height * scale)));
        using var resized = bitmap.Resize(size, new SKSamplingOptions(SKFilterMode.Linear));
        using var png = resized.Encode(SKEncodedImageFormat.Png, 100);
        if (disposeOriginal)
            __instance.Dispose();
        __result = new PlatformImage(png.ToArray(), Microsoft.Maui.Graphics.ImageFormat.Png);
        return false;
    }
}
