// Stand-in for the UniGif plug-in (GIF to Texture2D). A GIF decoder is out of scope here: IsGif checks the header,
// and GetTextureList walks the file's blocks and returns one blank texture, of the GIF's size, per image in it.
using System.Collections.Generic;
using UnityEngine;

public static class UniGif
{
    public class GifTexture
    {
        public Texture2D m_texture2d;

        public GifTexture(Texture2D texture2d)
        {
            m_texture2d = texture2d;
        }
    }

    public static bool IsGif(byte[] bytes)
    {
        if (bytes == null || bytes.Length < 6)
        {
            return false;
        }
        return bytes[0] == 'G' && bytes[1] == 'I' && bytes[2] == 'F' && bytes[3] == '8'
            && (bytes[4] == '7' || bytes[4] == '9') && bytes[5] == 'a';
    }

    // total: the number of images; aniTime: their delays added up, in milliseconds; loop: the NETSCAPE loop count
    // (0 = for ever). filterMode, wrapMode and debugLog have nothing to act on in a blank texture.
    public static List<GifTexture> GetTextureList(byte[] bytes, out int total, out int aniTime, out int loop,
        FilterMode filterMode, TextureWrapMode wrapMode, bool debugLog)
    {
        List<GifTexture> list = new List<GifTexture>();
        total = 0;
        aniTime = 0;
        loop = 0;
        if (!IsGif(bytes) || bytes.Length < 13)
        {
            return list;
        }
        int width = bytes[6] | (bytes[7] << 8);
        int height = bytes[8] | (bytes[9] << 8);
        int pos = 13 + ColorTableSize(bytes[10]);
        while (pos < bytes.Length)
        {
            byte block = bytes[pos];
            if (block == 0x2C)
            {
                // Image descriptor: 10 bytes, a local colour table, the LZW code size, then the data sub-blocks.
                if (pos + 10 >= bytes.Length)
                {
                    break;
                }
                pos += 10 + ColorTableSize(bytes[pos + 9]) + 1;
                pos = SkipSubBlocks(bytes, pos);
                list.Add(new GifTexture(new Texture2D(width, height)));
            }
            else if (block == 0x21 && pos + 2 < bytes.Length)
            {
                byte label = bytes[pos + 1];
                pos += 2;
                if (label == 0xF9 && pos + 3 < bytes.Length)
                {
                    // Graphic control extension: delay in hundredths of a second.
                    aniTime += (bytes[pos + 2] | (bytes[pos + 3] << 8)) * 10;
                }
                else if (label == 0xFF && pos + 16 < bytes.Length && bytes[pos] == 11
                    && System.Text.Encoding.ASCII.GetString(bytes, pos + 1, 11) == "NETSCAPE2.0")
                {
                    loop = bytes[pos + 14] | (bytes[pos + 15] << 8);
                }
                pos = SkipSubBlocks(bytes, pos);
            }
            else
            {
                // 0x3B is the trailer; anything else means the file ends or is damaged here.
                break;
            }
        }
        total = list.Count;
        return list;
    }

    private static int ColorTableSize(byte packed)
    {
        return (packed & 0x80) != 0 ? 3 * (1 << ((packed & 0x07) + 1)) : 0;
    }

    private static int SkipSubBlocks(byte[] bytes, int pos)
    {
        while (pos < bytes.Length && bytes[pos] != 0)
        {
            pos += bytes[pos] + 1;
        }
        return pos + 1;
    }
}
