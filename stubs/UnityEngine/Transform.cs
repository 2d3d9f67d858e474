// Stands in for UnityEngine.Transform (parent chain, siblings) and RectTransform (size, offsets).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        /// <summary>
        /// Applies offset and scale only, with no rotation, whereas Unity's TransformPoint also
        /// rotates.
        /// </summary>
        Vector3 TransformPoint(Vector3 p)
        {
            p = localPosition + Vector3.Scale(localScale, p);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTransform != null)
                p = parentTransform.InverseTransformPoint(p);
            return Divide(p - localPosition, localScale);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        // Setting the parent keeps the world position and scale.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (ReferenceEquals(value, parentTransform))
                    return;
                for (Transform t = value; t != null; t = t.parentTransform)
                    if (t == this)
                        return;
                Vector3 p = position, s = lossyScale;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                localScale = value == null ? s : Divide(s, value.lossyScale);
                position = p;
                Host.Refresh(gameObject);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        /// <summary>
        /// A root transform gives 0 here and SetAsFirstSibling leaves it in place, where Unity uses
        /// and changes its place among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentTransform?.children.IndexOf(this) ?? 0;

        public void SetAsFirstSibling()
        {
            if (parentTransform == null)
                return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    // Anchors and pivot stay at the parent's and its own centre (nothing here moves them), so the anchored position is
    // the local position and the rect is sizeDelta around it.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        public Vector2 offsetMin
        {
            get => (Vector2)localPosition - sizeDelta / 2;
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                localPosition += (Vector3)(d / 2);
            }
        }

        public Vector2 offsetMax
        {
            get => (Vector2)localPosition + sizeDelta / 2;
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                localPosition += (Vector3)(d / 2);
            }
        }
    }
}
