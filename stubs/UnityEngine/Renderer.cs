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

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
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
        public virtual Bounds bounds
        {
            get
            {
                SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
                return spriteRenderer != null ? spriteRenderer.bounds : new Bounds(transform.position, Vector3.zero);
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> parameters;

        private Dictionary<string, bool> Parameters
        {
            get { return parameters ?? (parameters = new Dictionary<string, bool>()); }
        }

        public void SetBool(string name, bool value)
        {
            Parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return Parameters.TryGetValue(name, out value) && value;
        }

        public void SetTrigger(string name)
        {
            Parameters[name] = true;
        }

        public void ResetTrigger(string name)
        {
            Parameters[name] = false;
        }
    }
}
