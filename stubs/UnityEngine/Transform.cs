// Stands in for UnityEngine.Transform (parent chain, siblings) and RectTransform (anchors, size, offsets).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        public virtual Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue;
            set => localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 lossyScale => parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue);

        public Vector3 TransformPoint(Vector3 p)
        {
            p = localPosition + localRotationValue * Vector3.Scale(localScaleValue, p);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTransform != null)
                p = parentTransform.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(localRotationValue) * (p - localPosition), localScaleValue);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent is null && parentTransform is null || ReferenceEquals(parent, parentTransform))
                return;
            for (Transform t = parent; t != null; t = t.parentTransform)
                if (t == this)
                    return;
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = r;
                localScaleValue = parent == null ? s : Divide(s, parent.lossyScale);
                position = p;
            }
            Host.Refresh(gameObject);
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

        List<Transform> Siblings => parentTransform?.children;
        public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? 0;
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            if (siblings == null)
                return;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        Vector2 anchoredPositionValue;
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        // The point of the parent's rect the anchored position counts from.
        Vector2 AnchorReference
        {
            get
            {
                if (!(parentTransform is RectTransform p))
                    return Vector2.zero;
                Rect r = p.rect;
                Vector2 a = new Vector2(anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x, anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y);
                return r.position + Vector2.Scale(r.size, a);
            }
        }

        public override Vector3 localPosition
        {
            get { Vector2 p = AnchorReference + anchoredPositionValue; return new Vector3(p.x, p.y, localPositionValue.z); }
            set { anchoredPositionValue = (Vector2)value - AnchorReference; localPositionValue.z = value.z; }
        }

        public Vector2 anchoredPosition { get => anchoredPositionValue; set => anchoredPositionValue = value; }

        public Rect rect
        {
            get
            {
                Vector2 parentSize = parentTransform is RectTransform p ? p.rect.size : Vector2.zero;
                Vector2 size = sizeDelta + Vector2.Scale(parentSize, anchorMax - anchorMin);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPositionValue - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPositionValue += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPositionValue + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPositionValue += Vector2.Scale(d, pivot);
            }
        }
    }
}
