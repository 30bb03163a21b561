// Stand-in for Unity's Texture, Texture2D (real pixels, coded through System.Drawing), RenderTexture, WebCamTexture and Sprite.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w, h;
        public Texture() { name = ""; }
        public int width { get { return w; } }
        public int height { get { return h; } }
        public int anisoLevel { get; set; } = 1;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public float mipMapBias { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    // Pixels are kept row by row from the bottom row up, as in Unity.
    public sealed class Texture2D : Texture
    {
        Color32[] px;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Reset(width, height);
        }

        void Reset(int width, int height)
        {
            w = width; h = height;
            px = new Color32[w * h];
            if (format == TextureFormat.RGB24) for (int i = 0; i < px.Length; i++) px[i].a = 255;
        }

        int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Clamp) return v < 0 ? 0 : v >= size ? size - 1 : v;
            v %= size;
            return v < 0 ? v + size : v;
        }

        public Color GetPixel(int x, int y) { return px[Wrap(y, h) * w + Wrap(x, w)]; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            Color32 c = color;
            if (format == TextureFormat.RGB24) c.a = 255;
            px[y * w + x] = c;
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * w - 0.5f, fy = v * h - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = GetPixel(x0, y0), b = GetPixel(x0 + 1, y0), c = GetPixel(x0, y0 + 1), d = GetPixel(x0 + 1, y0 + 1);
            return new Color(Mix(a.r, b.r, c.r, d.r, tx, ty), Mix(a.g, b.g, c.g, d.g, tx, ty), Mix(a.b, b.b, c.b, d.b, tx, ty), Mix(a.a, b.a, c.a, d.a, tx, ty));
        }
        static float Mix(float a, float b, float c, float d, float tx, float ty) { return (a + (b - a) * tx) * (1 - ty) + (c + (d - c) * tx) * ty; }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
                throw new UnityException("Texture rectangle is out of bounds");
            Color[] r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = px[(y + j) * w + x + i];
            return r;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length < px.Length) throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
            for (int i = 0; i < px.Length; i++) SetPixel(i % w, i / w, colors[i]);
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length < px.Length) throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array");
            for (int i = 0; i < px.Length; i++) SetPixel(i % w, i / w, colors[i]);
        }

        public void Apply() { }

        // Nothing is rendered: the pixels read from the screen or a RenderTexture are opaque black.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
        }

        // PNG gives ARGB32 and JPG gives RGB24, with the image's own size; invalid data leaves the texture as it was.
        public bool LoadImage(byte[] data)
        {
            Color32[] read;
            int bw, bh;
            try
            {
                using (var ms = new MemoryStream(data))
                using (var src = new Bitmap(ms))
                using (var bmp = src.Clone(new System.Drawing.Rectangle(0, 0, src.Width, src.Height), PixelFormat.Format32bppArgb))
                {
                    bw = bmp.Width; bh = bmp.Height;
                    BitmapData bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bw, bh), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    byte[] row = new byte[bw * 4];
                    read = new Color32[bw * bh];
                    for (int y = 0; y < bh; y++)
                    {
                        Marshal.Copy(bd.Scan0 + y * bd.Stride, row, 0, row.Length);
                        for (int x = 0; x < bw; x++)
                            read[(bh - 1 - y) * bw + x] = new Color32(row[x * 4 + 2], row[x * 4 + 1], row[x * 4], row[x * 4 + 3]);
                    }
                    bmp.UnlockBits(bd);
                }
            }
            catch (Exception) { return false; }
            bool png = data.Length > 3 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            format = png ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            w = bw; h = bh; px = read;
            if (!png) for (int i = 0; i < px.Length; i++) px[i].a = 255;
            return true;
        }

        public byte[] EncodeToPNG() { return Encode(ImageFormat.Png, null); }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            var ps = new EncoderParameters(1);
            ps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Mathf.Clamp(quality, 1, 100));
            return Encode(ImageFormat.Jpeg, ps);
        }

        byte[] Encode(ImageFormat fmt, EncoderParameters ps)
        {
            using (var bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb))
            {
                BitmapData bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                byte[] row = new byte[w * 4];
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = px[(h - 1 - y) * w + x];
                        row[x * 4] = c.b; row[x * 4 + 1] = c.g; row[x * 4 + 2] = c.r; row[x * 4 + 3] = c.a;
                    }
                    Marshal.Copy(row, 0, bd.Scan0 + y * bd.Stride, row.Length);
                }
                bmp.UnlockBits(bd);
                using (var ms = new MemoryStream())
                {
                    if (ps == null) bmp.Save(ms, fmt);
                    else
                        using (var rgb = bmp.Clone(new System.Drawing.Rectangle(0, 0, w, h), PixelFormat.Format24bppRgb))
                            rgb.Save(ms, Array.Find(ImageCodecInfo.GetImageEncoders(), e => e.FormatID == fmt.Guid), ps);
                    return ms.ToArray();
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; }
        public static RenderTexture active { get; set; }
        public int antiAliasing { get; set; } = 1;
    }

    // A camera device whose frames are the image file Player.WebCamImage names; with none named no frame ever comes.
    public sealed class WebCamTexture : Texture
    {
        Color32[] frame;
        bool playing;
        public WebCamTexture(int requestedWidth, int requestedHeight) { w = 16; h = 16; }
        public float requestedFPS { get; set; }
        public int videoRotationAngle { get { return 0; } }
        public bool videoVerticallyMirrored { get { return false; } }
        public bool didUpdateThisFrame { get { return playing && frame != null; } }

        public void Play()
        {
            playing = true;
            string file = Player.WebCamImage;
            if (frame != null || string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            var t = new Texture2D(2, 2);
            if (!t.LoadImage(File.ReadAllBytes(file))) return;
            w = t.width; h = t.height;
            frame = new Color32[w * h];
            for (int i = 0; i < frame.Length; i++) frame[i] = t.GetPixel(i % w, i / w);
        }

        public void Stop() { playing = false; }
        public Color32[] GetPixels32() { return frame != null ? (Color32[])frame.Clone() : new Color32[w * h]; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = "" }; }
    }
}
