// Stand-in for the Unity engine: asset types (Texture, Texture2D, RenderTexture, Sprite, Material, Shader, Font, AudioClip)
// and the lighting settings. Nothing is drawn: textures keep a pixel buffer that is written and read plainly.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width
        {
            get
            {
                return m_Width;
            }
            set
            {
                m_Width = value;
            }
        }

        public virtual int height
        {
            get
            {
                return m_Height;
            }
            set
            {
                m_Height = value;
            }
        }

    }

    public sealed class Texture2D : Texture
    {
        private Color[] m_Pixels;

        // A blank placeholder (Resources.Load of a texture).
        internal Texture2D()
            : this(2, 2)
        {
        }

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The format and mip flag are ignored, so every texture keeps one Color per pixel with no
        /// mip levels, whereas Unity stores the texture in the requested format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            m_Width = Math.Max(1, width);
            m_Height = Math.Max(1, height);
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, m_Width, m_Height);
        }

        // The block's colours row by row from the bottom left; outside the texture they are clear.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] pixels = Pixels();
            Color[] result = new Color[Math.Max(0, blockWidth) * Math.Max(0, blockHeight)];
            for (int row = 0; row < blockHeight; row++)
            {
                for (int column = 0; column < blockWidth; column++)
                {
                    int px = x + column;
                    int py = y + row;
                    if (px >= 0 && py >= 0 && px < m_Width && py < m_Height)
                    {
                        result[row * blockWidth + column] = pixels[py * m_Width + px];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A block partly outside the texture writes only its inside pixels, and a missing or short
        /// colour array sets the uncovered pixels to clear, whereas Unity throws when the array
        /// length does not match the block.
        /// </summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            Color[] pixels = Pixels();
            for (int row = 0; row < blockHeight; row++)
            {
                for (int column = 0; column < blockWidth; column++)
                {
                    int px = x + column;
                    int py = y + row;
                    int index = row * blockWidth + column;
                    if (px >= 0 && py >= 0 && px < m_Width && py < m_Height)
                    {
                        pixels[py * m_Width + px] = colors is object && index < colors.Length ? colors[index] : new Color(0f, 0f, 0f, 0f);
                    }
                }
            }
        }

        /// <summary>
        /// This is empty because pixels are read back straight from the buffer here, whereas in
        /// Unity SetPixels changes reach the GPU copy only after Apply.
        /// </summary>
        public void Apply()
        {
        }

        // Nothing is rendered, so what is read from the screen is black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int blockWidth = (int)source.width;
            int blockHeight = (int)source.height;
            Color[] black = new Color[Math.Max(0, blockWidth * blockHeight)];
            for (int i = 0; i < black.Length; i++)
            {
                black[i] = Color.black;
            }
            SetPixels(destX, destY, blockWidth, blockHeight, black);
        }

        // A real PNG of the pixel buffer (RGBA, 8 bits).
        public byte[] EncodeToPNG()
        {
            return Png.Encode(m_Width, m_Height, Pixels());
        }

        // Takes the size of a PNG image; its pixels are not decoded (nothing is drawn here).
        public bool LoadImage(byte[] data)
        {
            int pngWidth;
            int pngHeight;
            // Only the PNG signature is recognised, so JPG data, which Unity's LoadImage also
            // accepts, returns false here and leaves the texture unchanged.
            if (!Png.ReadSize(data, out pngWidth, out pngHeight))
            {
                return false;
            }
            m_Width = pngWidth;
            m_Height = pngHeight;
            // Dropping the buffer makes Pixels() allocate a new all-clear one at the new size on
            // next use, so the loaded image reads back as clear pixels, whereas Unity holds its
            // decoded colours.
            m_Pixels = null;
            return true;
        }

        private Color[] Pixels()
        {
            if (m_Pixels is null || m_Pixels.Length != m_Width * m_Height)
            {
                m_Pixels = new Color[m_Width * m_Height];
            }
            return m_Pixels;
        }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public bool isPowerOfTwo { get; set; }
    }

    public sealed class Sprite : Object
    {
        // A blank placeholder (Resources.Load of a sprite).
        internal Sprite()
        {
            texture = new Texture2D();
            rect = new Rect(0f, 0f, texture.width, texture.height);
            pixelsPerUnit = 100f;
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public float pixelsPerUnit { get; private set; }

        // The pivot is not kept: nothing is drawn here.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pixelsPerUnit = pixelsPerUnit;
            sprite.name = texture is null ? string.Empty : texture.name;
            return sprite;
        }
    }

    public class Material : Object
    {
        // A blank placeholder (Resources.Load of a material, or a renderer's own material).
        internal Material()
        {
            color = Color.white;
        }

        internal Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public Color color { get; set; }

        public Texture mainTexture { get; set; }
    }

    public sealed class Font : Object
    {
        internal Font()
        {
        }
    }

    // A blank placeholder: no sound, no length.
    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }

        public float length
        {
            get
            {
                return 0f;
            }
        }
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }

        public static Color fogColor { get; set; }

        public static float fogStartDistance { get; set; }

        public static float fogEndDistance { get; set; }
    }

    // PNG writing and header reading for Texture2D.
    internal static class Png
    {
        private static readonly byte[] s_Signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        private static uint[] s_CrcTable;

        public static byte[] Encode(int width, int height, Color[] pixels)
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw.WriteByte(ToByte(c.r));
                    raw.WriteByte(ToByte(c.g));
                    raw.WriteByte(ToByte(c.b));
                    raw.WriteByte(ToByte(c.a));
                }
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
            {
                raw.Position = 0;
                raw.CopyTo(zlib);
            }
            MemoryStream png = new MemoryStream();
            png.Write(s_Signature, 0, s_Signature.Length);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static bool ReadSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data is null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < s_Signature.Length; i++)
            {
                if (data[i] != s_Signature[i])
                {
                    return false;
                }
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return width > 0 && height > 0;
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 255f);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            stream.Write(length, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                body[i] = (byte)type[i];
            }
            Array.Copy(data, 0, body, 4, data.Length);
            stream.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, Crc(body));
            stream.Write(crc, 0, 4);
        }

        private static uint Crc(byte[] bytes)
        {
            if (s_CrcTable is null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in bytes)
            {
                crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
