// Part of the stand-in for Unity: Transform and RectTransform, the hierarchy with local and world
// position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] internal Vector3 localPos;
        [SerializeField] internal Quaternion localRot = Quaternion.identity;
        [SerializeField] internal Vector3 localScl = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Here lossyScale is the component-wise product of the local scales up the parent chain,
        /// with rotations left out. Unity's comes from the world matrix, so the two can differ
        /// under a rotated parent with uneven scale.
        /// </summary>
        public Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            return Vector3.Scale(Inverse(localScl), Quaternion.Inverse(localRot) * (inParent - localPos));
        }
        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        static Vector3 Inverse(Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);
        }

        // In the transform's own axes.
        public void Translate(Vector3 translation) { position += TransformDirection(translation); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            bool wasActive = go.activeInHierarchy;
            bool wasLive = go.IsLive;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else go.MoveToScene(null);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else go.MoveToScene(wasLive ? Engine.SceneForNewObjects : null);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = Vector3.Scale(ws, Inverse(ps));
            }
            if (go.IsLive && (wasActive != go.activeInHierarchy || !wasLive)) Engine.HierarchyActiveChanged(go, go.activeInHierarchy);
        }

        // AddComponent<RectTransform>() turns the object's Transform into a RectTransform.
        internal static RectTransform ReplaceWithRect(GameObject g)
        {
            Transform old = g.transform;
            RectTransform rt = new RectTransform { go = g, localPos = old.localPos, localRot = old.localRot, localScl = old.localScl, parentTransform = old.parentTransform };
            rt.children.AddRange(old.children);
            foreach (Transform c in old.children) c.parentTransform = rt;
            if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
            g.components[0] = rt;
            // The old Transform is gone, as in Unity: it compares equal to null.
            old.destroyed = true;
            return rt;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        [SerializeField] Vector2 size = new Vector2(100, 100);

        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        // Pivot in the centre.
        public Rect rect { get { return new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y); } }
        /// <summary>
        /// This stub has no anchors, so the size is set directly. Unity's method works out
        /// sizeDelta from the current anchors.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float s)
        {
            if (axis == Axis.Horizontal) size.x = s; else size.y = s;
        }
    }
}
