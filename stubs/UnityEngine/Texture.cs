// Stand-in for UnityEngine.Texture, Texture2D (CPU pixels; EncodeToPNG through StbImageWriteSharp) and Sprite.
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12, RGBAHalf = 17, RGBAFloat = 20 }

    public partial class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public partial class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; private set; }
        Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored and only the full-size level is kept, where Unity also allocates the
        /// smaller mip levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
            pixels = new Color[width * height];
        }

        // Rows run bottom-up as in Unity: (0, 0) is the lower left pixel.
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        /// <summary>Uploads to the GPU in Unity; the pixels here are already where EncodeToPNG reads them.</summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            if (format == TextureFormat.DXT1 || format == TextureFormat.DXT5)
            {
                Debug.LogError("Unable to encode texture in compressed format " + format + " to PNG");
                return null;
            }
            int n = format == TextureFormat.RGB24 ? 3 : 4;
            var data = new byte[width * height * n];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];   // PNG rows run top-down
                    int i = (y * width + x) * n;
                    data[i] = Byte(c.r); data[i + 1] = Byte(c.g); data[i + 2] = Byte(c.b);
                    if (n == 4) data[i + 3] = Byte(c.a);
                }
            using var ms = new MemoryStream();
            new ImageWriter().WritePng(data, width, height, n == 3 ? ColorComponents.RedGreenBlue : ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
        static byte Byte(float v) => (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
    }

    public sealed partial class Sprite : Object
    {
        Sprite() { }
    }
}
