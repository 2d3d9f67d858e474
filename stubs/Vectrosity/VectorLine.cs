// Stands in for the Vectrosity line library. A VectorLine owns a GameObject named after it with a MeshRenderer;
// Draw3D hands that renderer the points up to drawEnd, the per-segment colours and the width (screen pixels at
// the time of drawing, as Vectrosity's), and Camera.Render strokes them. The texture and end cap name are kept, not drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }

    public enum Joins { Fill, Weld, None }

    public enum EndCap { Front, Back, Both, Mirror, None }

    public class VectorLine
    {
        private GameObject lineObject;
        private Color32 lineColor = Color.white;
        private Color32[] segmentColors;

        private readonly string name;
        private readonly List<Vector3> points3;

        public Texture texture { get; set; }
        public float lineWidth { get; set; }
        /// <summary>
        /// smoothColor, textureScale, maxWeldDistance and endPointsUpdate are only stored here,
        /// whereas Vectrosity uses them when drawing.
        /// </summary>
        public bool smoothColor { get; set; }
        public float textureScale { get; set; }
        public string endCap { get; set; }
        public float maxWeldDistance { get; set; }
        public int drawEnd { get; set; }
        public int endPointsUpdate { get; set; }

        public Color32 color
        {
            get { return lineColor; }
            set
            {
                lineColor = value;
                segmentColors = null;
            }
        }

        public VectorLine(string name, List<Vector3> points, float width, LineType lineType, Joins joins)
            : this(name, points, null, width, lineType, joins)
        {
        }

        /// <summary>
        /// lineType and joins are ignored, so no Discrete, Points or join setting reaches the
        /// renderer, whereas Vectrosity honours them.
        /// </summary>
        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType, Joins joins)
        {
            if (points.Count == 0)
            {
                while (points.Count < points.Capacity)
                {
                    points.Add(Vector3.zero);
                }
            }
            this.name = name;
            points3 = points;
            this.texture = texture;
            lineWidth = width;
            drawEnd = points.Count - 1;
            lineObject = new GameObject(name);
            lineObject.AddComponent<MeshRenderer>();
        }

        /// <summary>
        /// Does nothing here, whereas Vectrosity registers the textures under that name for lines
        /// whose endCap names it.
        /// </summary>
        public static void SetEndCap(string name, EndCap capType, params Texture2D[] textures)
        {
        }

        public static void Destroy(ref VectorLine line)
        {
            if (line != null)
            {
                if (line.lineObject != null)
                {
                    Object.Destroy(line.lineObject);
                }
                line = null;
            }
        }

        public static void Destroy(List<VectorLine> lines)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                VectorLine line = lines[i];
                Destroy(ref line);
            }
        }

        public void SetColors(List<Color32> lineColors)
        {
            segmentColors = lineColors.ToArray();
        }

        // A Catmull-Rom spline through splinePoints, of the given number of segments, written from index on.
        public void MakeSpline(Vector3[] splinePoints, int segments, int index, bool loop)
        {
            int n = splinePoints.Length;
            int spans = loop ? n : n - 1;
            if (n < 2 || segments < 1)
            {
                return;
            }
            for (int j = 0; j <= segments; j++)
            {
                float t = (float)j / segments * spans;
                int k = Mathf.Min((int)t, spans - 1);
                float u = t - k;
                Vector3 p0 = splinePoints[loop ? (k - 1 + n) % n : Mathf.Max(k - 1, 0)];
                Vector3 p1 = splinePoints[k];
                Vector3 p2 = splinePoints[(k + 1) % n];
                Vector3 p3 = splinePoints[loop ? (k + 2) % n : Mathf.Min(k + 2, n - 1)];
                points3[index + j] = 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
                    + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
            }
        }

        public void Draw3D()
        {
            if (lineObject == null)
            {
                lineObject = new GameObject(name);
                lineObject.AddComponent<MeshRenderer>();
            }
            int count = Mathf.Max(Mathf.Min(drawEnd, points3.Count - 1) + 1, 0);
            Vector3 position = lineObject.transform.position, scale = lineObject.transform.lossyScale;
            Vector3[] points = new Vector3[count];
            Color32[] colors = new Color32[Mathf.Max(count - 1, 0)];
            for (int i = 0; i < count; i++)
            {
                Vector3 p = points3[i] - position;
                points[i] = new Vector3(p.x / scale.x, p.y / scale.y, p.z);
            }
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = segmentColors != null && i < segmentColors.Length ? segmentColors[i] : lineColor;
            }
            Camera camera = Camera.main;
            float unitsPerPixel = camera != null ? 2f * camera.orthographicSize / Screen.height : 1f;
            MeshRenderer meshRenderer = lineObject.GetComponent<MeshRenderer>();
            meshRenderer.linePoints = points;
            meshRenderer.lineColors = colors;
            meshRenderer.lineWidth = lineWidth * unitsPerPixel / Mathf.Abs(scale.x);
        }
    }
}
