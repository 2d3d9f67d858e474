// Stands in for UnityEngine's Renderer, SpriteRenderer, MeshRenderer, Collider2D, BoxCollider2D and Animator.
// Renderers keep what Camera.Render draws; a MeshRenderer here only carries a Vectrosity line. Rotation is ignored.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = sprite.bounds;
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + new Vector3(local.center.x * scale.x, local.center.y * scale.y, 0);
                return new Bounds(center, new Vector3(Mathf.Abs(local.size.x * scale.x), Mathf.Abs(local.size.y * scale.y), 0));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        // The line handed over by VectorLine.Draw3D, in the object's local space; width in local units.
        internal Vector3[] linePoints;
        internal Color32[] lineColors;
        internal float lineWidth;
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Tests the point against the SpriteRenderer's bounds, not against a collider shape of its
        /// own as Unity's colliders do; with no SpriteRenderer, only the exact transform position
        /// matches.
        /// </summary>
        public bool OverlapPoint(Vector2 point)
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            Bounds b = spriteRenderer != null ? spriteRenderer.bounds : new Bounds(transform.position, Vector3.zero);
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            // Any name is stored here, whereas Unity's Animator only sets parameters that its
            // controller defines and warns on others.
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return parameters.TryGetValue(name, out value) && value;
        }
    }
}
