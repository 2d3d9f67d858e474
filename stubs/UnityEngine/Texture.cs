// Stands in for UnityEngine's Texture, Texture2D, RenderTexture, Sprite, TextAsset and Font. Textures hold their
// pixels in Unity's order (row 0 is the bottom row); PNG and JPG go through StbImageSharp and StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        internal Color32[] pixels = new Color32[0];
        private int w, h;

        public int width { get { return w; } }
        public int height { get { return h; } }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }

        internal void Allocate(int width, int height)
        {
            if (width * height != pixels.Length)
            {
                pixels = new Color32[width * height];
            }
            w = width;
            h = height;
        }
    }

    public class Texture2D : Texture
    {
        private TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
        {
        }

        /// <summary>
        /// mipChain and linear are ignored and a single level is kept, unlike Unity, which builds
        /// mipmaps when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            format = TextureFormat.RGBA32;
            Allocate(image.Width, image.Height);
            byte[] d = image.Data;
            for (int y = 0; y < height; y++)
            {
                int src = (height - 1 - y) * width * 4, dst = y * width;
                for (int x = 0; x < width; x++, src += 4)
                {
                    pixels[dst + x] = new Color32(d[src], d[src + 1], d[src + 2], d[src + 3]);
                }
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return Encode(false, 0);
        }

        public byte[] EncodeToJPG()
        {
            return Encode(true, 75);
        }

        private byte[] Encode(bool jpg, int quality)
        {
            int comps = jpg || format == TextureFormat.RGB24 ? 3 : 4;
            byte[] data = new byte[width * height * comps];
            int dst = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    data[dst++] = c.r;
                    data[dst++] = c.g;
                    data[dst++] = c.b;
                    if (comps == 4)
                    {
                        data[dst++] = c.a;
                    }
                }
            }
            var components = comps == 4 ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue;
            using (var stream = new MemoryStream())
            {
                var writer = new ImageWriter();
                if (jpg)
                {
                    writer.WriteJpg(data, width, height, components, stream, quality);
                }
                else
                {
                    writer.WritePng(data, width, height, components, stream);
                }
                return stream.ToArray();
            }
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            Array.Copy(colors, pixels, pixels.Length);
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = colors[i];
            }
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Wrap(y, height) * width + Wrap(x, width)];
        }

        private int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                return ((v % size) + size) % size;
            }
            return v < 0 ? 0 : v >= size ? size - 1 : v;
        }

        /// <summary>
        /// Does nothing, since pixel writes take effect at once here; Unity's Apply uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        // Copies a rectangle of RenderTexture.active, or of the screen (the main camera's view) when none is active.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture from = RenderTexture.active != null ? (Texture)RenderTexture.active : Host.RenderScreen();
            int sx = (int)source.x, sy = (int)source.y;
            int rw = Math.Min((int)source.width, Math.Min(from.width - sx, width - destX));
            int rh = Math.Min((int)source.height, Math.Min(from.height - sy, height - destY));
            for (int j = 0; j < rh; j++)
            {
                Array.Copy(from.pixels, (sy + j) * from.width + sx, pixels, (destY + j) * width + destX, Math.Max(rw, 0));
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        /// <summary>
        /// depth is ignored and no depth buffer exists, unlike Unity, which allocates one of that
        /// many bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // In pixels from the rect's bottom left corner, as in Unity.
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Bounds bounds
        {
            get
            {
                return new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
                    new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }
    }

    public class TextAsset : Object
    {
        /// <summary>
        /// Only the raw bytes are offered; Unity's TextAsset also has a text property.
        /// </summary>
        public byte[] bytes { get; private set; }

        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }
    }

    public class Font : Object
    {
        internal Font(string name)
        {
            this.name = name;
        }
    }
}
