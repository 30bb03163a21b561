// Stands in for ZXing.Net's Unity BarcodeReader (Decode of Color32[] pixels), over ZXing.Net's generic reader.
using UnityEngine;
using ZXing;

/// <summary>
/// Declared in the global namespace, not in ZXing: ZXing.Net's own zxing.dll already has a
/// (System.Drawing) ZXing.BarcodeReader, and callers with "using ZXing;" find a global type first,
/// so they get this one without a name clash.
/// </summary>
public class BarcodeReader
{
    private readonly BarcodeReaderGeneric reader = new BarcodeReaderGeneric();

    public bool AutoRotate
    {
        get { return reader.AutoRotate; }
        set { reader.AutoRotate = value; }
    }

    public bool TryHarder
    {
        get { return reader.Options.TryHarder; }
        set { reader.Options.TryHarder = value; }
    }

    /// <summary>Reads a code from width × height pixels, the bottom row first as in Unity; null when none is found.</summary>
    public Result Decode(Color32[] rawColor32, int width, int height)
    {
        byte[] rgba = new byte[width * height * 4];
        for (int i = 0; i < width * height; i++)
        {
            Color32 c = rawColor32[(height - 1 - i / width) * width + i % width];
            rgba[i * 4] = c.r;
            rgba[i * 4 + 1] = c.g;
            rgba[i * 4 + 2] = c.b;
            rgba[i * 4 + 3] = c.a;
        }
        return reader.Decode(rgba, width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
    }
}
