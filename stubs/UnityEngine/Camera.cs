// Stands in for UnityEngine.Camera, orthographic only, with a plain software renderer behind Render(): it clears
// the target to backgroundColor and draws, in sorting layer (Host.SortingLayers) and order, the sprites (tinted,
// alpha blended, nearest pixel) and the Vectrosity lines (round-ended strokes) of active objects. No UI is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Unity's default camera background
        private static readonly Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        private int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        private int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / pixelHeight;
            Vector3 p = transform.position;
            // In this stub the result comes only from the camera's position and orthographicSize.
            // The camera's rotation is ignored, unlike Unity, which maps the point through the
            // camera's full transform.
            return new Vector3(p.x + (position.x - pixelWidth / 2f) * unitsPerPixel, p.y + (position.y - pixelHeight / 2f) * unitsPerPixel, p.z + position.z);
        }

        public void Render()
        {
            Draw(targetTexture != null ? (Texture)targetTexture : Host.ScreenBuffer);
        }

        private struct Item
        {
            public Renderer renderer;
            public int layer, order, index;
            public float z;
        }

        private static readonly List<Item> items = new List<Item>();
        private static int[] columns = new int[0];

        private static readonly Comparison<Item> drawOrder = (a, b) =>
            a.layer != b.layer ? a.layer.CompareTo(b.layer)
            : a.order != b.order ? a.order.CompareTo(b.order)
            : a.z != b.z ? b.z.CompareTo(a.z)
            : a.index.CompareTo(b.index);

        internal void Draw(Texture target)
        {
            Color32[] px = target.pixels;
            int tw = target.width, th = target.height;
            Array.Fill(px, (Color32)backgroundColor);
            float ppu = th / (2f * orthographicSize);
            Vector3 cam = transform.position;
            float ox = tw / 2f - cam.x * ppu, oy = th / 2f - cam.y * ppu;
            int defaultLayer = Math.Max(0, Host.SortingLayers.IndexOf("Default"));

            items.Clear();
            Renderer[] all = FindObjectsOfType<Renderer>();
            for (int i = 0; i < all.Length; i++)
            {
                Renderer r = all[i];
                SpriteRenderer sr = r as SpriteRenderer;
                MeshRenderer mr = r as MeshRenderer;
                bool drawable = (sr != null && sr.sprite != null) || (mr != null && mr.linePoints != null);
                if (!drawable || !r.enabled)
                {
                    continue;
                }
                int layer = Host.SortingLayers.IndexOf(r.sortingLayerName);
                items.Add(new Item { renderer = r, layer = layer >= 0 ? layer : defaultLayer, order = r.sortingOrder, z = r.transform.position.z, index = i });
            }
            items.Sort(drawOrder);

            foreach (Item item in items)
            {
                if (item.renderer is SpriteRenderer)
                {
                    DrawSprite((SpriteRenderer)item.renderer, px, tw, th, ppu, ox, oy);
                }
                else
                {
                    DrawLine((MeshRenderer)item.renderer, px, tw, th, ppu, ox, oy);
                }
            }
            items.Clear();
        }

        private static void DrawSprite(SpriteRenderer sr, Color32[] px, int tw, int th, float ppu, float ox, float oy)
        {
            Sprite sprite = sr.sprite;
            Texture2D texture = sprite.texture;
            // Only position and lossyScale place the sprite in this stub; the transform's rotation
            // is not applied, unlike Unity, which draws the sprite rotated.
            Vector3 pos = sr.transform.position, scale = sr.transform.lossyScale;
            int rx = (int)sprite.rect.x, ry = (int)sprite.rect.y, rw = (int)sprite.rect.width, rh = (int)sprite.rect.height;
            // screen pixels per sprite pixel (negative when mirrored), and where the sprite's corner lands
            float sx = scale.x * ppu / sprite.pixelsPerUnit, sy = scale.y * ppu / sprite.pixelsPerUnit;
            float bx = ox + pos.x * ppu - sprite.pivot.x * sx, by = oy + pos.y * ppu - sprite.pivot.y * sy;
            int x0, x1, y0, y1;
            Span(bx, bx + rw * sx, tw, out x0, out x1);
            Span(by, by + rh * sy, th, out y0, out y1);
            if (x0 >= x1 || y0 >= y1 || rw <= 0 || rh <= 0)
            {
                return;
            }
            if (columns.Length < tw)
            {
                columns = new int[tw];
            }
            for (int x = x0; x < x1; x++)
            {
                columns[x] = rx + Math.Clamp((int)Math.Floor((x + 0.5f - bx) / sx), 0, rw - 1);
            }
            Color32 tint = sr.color;
            Color32[] src = texture.pixels;
            int texWidth = texture.width;
            for (int y = y0; y < y1; y++)
            {
                int srcRow = (ry + Math.Clamp((int)Math.Floor((y + 0.5f - by) / sy), 0, rh - 1)) * texWidth;
                int dstRow = y * tw;
                for (int x = x0; x < x1; x++)
                {
                    Color32 c = src[srcRow + columns[x]];
                    int a = c.a * tint.a / 255;
                    if (a > 0)
                    {
                        Blend(ref px[dstRow + x], c.r * tint.r / 255, c.g * tint.g / 255, c.b * tint.b / 255, a);
                    }
                }
            }
        }

        private static void DrawLine(MeshRenderer mr, Color32[] px, int tw, int th, float ppu, float ox, float oy)
        {
            Vector3 pos = mr.transform.position, scale = mr.transform.lossyScale;
            Vector3[] p = mr.linePoints;
            float radius = Math.Max(mr.lineWidth * Math.Abs(scale.x) * ppu / 2f, 0.5f);
            for (int i = 1; i < p.Length; i++)
            {
                Capsule(px, tw, th,
                    ox + (pos.x + p[i - 1].x * scale.x) * ppu, oy + (pos.y + p[i - 1].y * scale.y) * ppu,
                    ox + (pos.x + p[i].x * scale.x) * ppu, oy + (pos.y + p[i].y * scale.y) * ppu,
                    radius, mr.lineColors[i - 1]);
            }
        }

        // A stroke from a to b with round ends: every pixel whose centre lies within r of the segment.
        private static void Capsule(Color32[] px, int tw, int th, float ax, float ay, float bx, float by, float r, Color32 c)
        {
            int x0, x1, y0, y1;
            Span(Math.Min(ax, bx) - r, Math.Max(ax, bx) + r, tw, out x0, out x1);
            Span(Math.Min(ay, by) - r, Math.Max(ay, by) + r, th, out y0, out y1);
            float dx = bx - ax, dy = by - ay, length2 = dx * dx + dy * dy, r2 = r * r;
            for (int y = y0; y < y1 && c.a > 0; y++)
            {
                float qy = y + 0.5f - ay;
                for (int x = x0; x < x1; x++)
                {
                    float qx = x + 0.5f - ax;
                    float t = length2 > 0 ? Math.Clamp((qx * dx + qy * dy) / length2, 0f, 1f) : 0f;
                    float ex = qx - t * dx, ey = qy - t * dy;
                    if (ex * ex + ey * ey <= r2)
                    {
                        Blend(ref px[y * tw + x], c.r, c.g, c.b, c.a);
                    }
                }
            }
        }

        // The pixels [from, to) of a row or column of the given size whose centres lie between a and b.
        private static void Span(float a, float b, int size, out int from, out int to)
        {
            float lo = Math.Max(Math.Min(a, b), -1f), hi = Math.Min(Math.Max(a, b), size + 1f);
            from = Math.Max(0, (int)Math.Ceiling(lo - 0.5f));
            to = Math.Min(size, (int)Math.Ceiling(hi - 0.5f));
        }

        private static void Blend(ref Color32 d, int r, int g, int b, int a)
        {
            if (a >= 255)
            {
                d = new Color32((byte)r, (byte)g, (byte)b, 255);
                return;
            }
            int ia = 255 - a;
            d = new Color32((byte)((r * a + d.r * ia) / 255), (byte)((g * a + d.g * ia) / 255), (byte)((b * a + d.b * ia) / 255), (byte)(a + d.a * ia / 255));
        }
    }
}
