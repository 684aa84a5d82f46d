// Stand-in for UnityEngine's Transform (the engine is not rebuilt here): the hierarchy, with local
// position, rotation and scale, and the world values worked out through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero, localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return (object)parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// The product of local scales up the chain, ignoring rotation, whereas Unity derives
        /// lossyScale from the world matrix, so the two differ under rotated parents with uneven
        /// scale.
        /// </summary>
        public Vector3 lossyScale { get { return (object)parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(localPos, localRot, localScl);
                return (object)parentT == null ? m : parentT.localToWorldMatrix * m;
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
            return (object)parentT == null ? v : parentT.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if ((object)parentT != null) p = parentT.InverseTransformPoint(p);
            return Unscale(Quaternion.Inverse(localRot) * (p - localPos), localScl, Vector3.zero);
        }

        // a / s per axis; where s is 0 the axis keeps the value of keep.
        static Vector3 Unscale(Vector3 a, Vector3 s, Vector3 keep)
        {
            return new Vector3(s.x == 0 ? keep.x : a.x / s.x, s.y == 0 ? keep.y : a.y / s.y, s.z == 0 ? keep.z : a.z / s.z);
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = gameObject.activeInHierarchy;
            if ((object)parentT != null) parentT.children.Remove(this);
            parentT = p;
            if ((object)p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScl = (object)p == null ? ws : Unscale(ws, p.lossyScale, localScl);
            }
            Engine.ActiveChanged(gameObject, was);
        }

        public Transform root { get { return (object)parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // A child's name, or a path "a/b/c" down through the children.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if ((object)t == null) return null;
            }
            return t;
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
    }
}
