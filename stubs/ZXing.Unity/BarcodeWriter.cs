// Stands in for ZXing.Net's Unity BarcodeWriter (Write giving Color32[] pixels), over ZXing.Net's generic writer.
using UnityEngine;
using ZXing;
using ZXing.Common;

/// <summary>
/// Declared in the global namespace for the same reason as BarcodeReader: zxing.dll already has a
/// ZXing.BarcodeWriter (System.Drawing).
/// </summary>
public class BarcodeWriter
{
    private readonly BarcodeWriterGeneric writer = new BarcodeWriterGeneric();

    public BarcodeFormat Format
    {
        get { return writer.Format; }
        set { writer.Format = value; }
    }

    public EncodingOptions Options
    {
        get { return writer.Options; }
        set { writer.Options = value; }
    }

    /// <summary>The code as Options.Width × Options.Height pixels (larger if the code needs it), black on white, row by row from the bottom row up, as Unity's Color32[].</summary>
    public Color32[] Write(string contents)
    {
        BitMatrix matrix = writer.Encode(contents);
        Color32[] pixels = new Color32[matrix.Width * matrix.Height];
        for (int y = 0; y < matrix.Height; y++)
        {
            for (int x = 0; x < matrix.Width; x++)
            {
                byte v = matrix[x, y] ? (byte)0 : (byte)255;
                pixels[(matrix.Height - 1 - y) * matrix.Width + x] = new Color32(v, v, v, 255);
            }
        }
        return pixels;
    }
}
