// Plain stand-in for Unity's Transform and RectTransform: a parent/child hierarchy with position,
// scale and a rotation about z only. A RectTransform's pivot is its centre.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 localScl = Vector3.one;
        float localAngle;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform Find(string n)
        {
            // Only direct children whose name equals n are searched. Unity's Transform.Find also
            // accepts a '/'-separated path and follows it down through grandchildren, which this
            // stub does not.
            foreach (Transform c in children) if (c.name == n) return c;
            return null;
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }
        float angle { get { return parentTransform == null ? localAngle : localAngle + parentTransform.angle; } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, angle); }
            set { localAngle = value.eulerAngles.z - (parentTransform == null ? 0 : parentTransform.angle); }
        }
        public Vector3 up
        {
            get { return Rotate(Vector3.up, angle); }
            set { rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg); }
        }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public Vector3 TransformPoint(Vector3 p) { return position + Rotate(Vector3.Scale(p, lossyScale), angle); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = Rotate(p - position, -angle), s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            float a = angle;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                localAngle = a - (p == null ? 0 : p.angle);
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            Engine.Refresh(gameObject);
        }

        List<Transform> siblings { get { return parentTransform == null ? null : parentTransform.children; } }
        public void SetSiblingIndex(int index)
        {
            // A transform without a parent keeps its place unchanged here. Unity still reorders
            // root objects among the scene's other roots.
            if (siblings == null) return;
            List<Transform> s = siblings;
            s.Remove(this);
            s.Insert(Mathf.Clamp(index, 0, s.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        internal virtual void CopyTo(Transform t)
        {
            t.localPos = localPos;
            t.localScl = localScl;
            t.localAngle = localAngle;
        }

        /// <summary>Hands this transform's place in the hierarchy to t (AddComponent of a RectTransform).</summary>
        internal void MoveTo(Transform t)
        {
            CopyTo(t);
            t.parentTransform = parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = t;
            t.children = children;
            foreach (Transform c in children) c.parentTransform = t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>Bottom left, top left, top right, bottom right, in world space.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            float w = sizeDelta.x / 2, h = sizeDelta.y / 2;
            corners[0] = TransformPoint(new Vector3(-w, -h, 0));
            corners[1] = TransformPoint(new Vector3(-w, h, 0));
            corners[2] = TransformPoint(new Vector3(w, h, 0));
            corners[3] = TransformPoint(new Vector3(w, -h, 0));
        }

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            if (t is RectTransform) ((RectTransform)t).sizeDelta = sizeDelta;
        }
    }
}
