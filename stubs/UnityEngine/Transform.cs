// Stand-in of the Unity engine (UnityEngine.Transform): written for this project's headless build, not the engine itself.
// The tree of GameObjects: local position/rotation/scale, world values through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal Transform m_cParent;
        internal List<Transform> m_listChildren = new List<Transform>();
        internal Vector3 m_vLocalPos = new Vector3(0f, 0f, 0f);
        internal Quaternion m_qLocalRot = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 m_vLocalScale = new Vector3(1f, 1f, 1f);

        public Vector3 localPosition { get { return m_vLocalPos; } set { m_vLocalPos = value; } }
        public Quaternion localRotation { get { return m_qLocalRot; } set { m_qLocalRot = value; } }
        public Vector3 localScale { get { return m_vLocalScale; } set { m_vLocalScale = value; } }
        public Vector3 position
        {
            get { return m_cParent == null ? m_vLocalPos : m_cParent.TransformPoint(m_vLocalPos); }
            set { m_vLocalPos = m_cParent == null ? value : m_cParent.InverseTransformPoint(value); }
        }
        internal Quaternion WorldRot { get { return m_cParent == null ? Norm(m_qLocalRot) : m_cParent.WorldRot * Norm(m_qLocalRot); } }
        internal Vector3 LossyScale { get { return m_cParent == null ? m_vLocalScale : Vector3.Scale(m_cParent.LossyScale, m_vLocalScale); } }

        public Transform parent { get { return m_cParent; } set { SetParent(value, true); } }
        public Transform root { get { return m_cParent == null ? this : m_cParent.root; } }
        public int childCount { get { return m_listChildren.Count; } }
        public Transform GetChild(int index) { return m_listChildren[index]; }
        /// <summary>
        /// Enumerates a copy of the children, so reparenting during a loop skips none; Unity walks
        /// the live list by index, where detaching a child moves the later ones down.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_listChildren.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        // 換父節點; worldPositionStays 時保留世界位置/旋轉/縮放
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_cParent) return;
            GameObject go = m_cGameObject;
            bool bWasActive = go.activeInHierarchy;
            Vector3 vPos = position, vScale = LossyScale;
            Quaternion qRot = WorldRot;
            if (m_cParent != null) m_cParent.m_listChildren.Remove(this);
            else Engine.s_listRoots.Remove(go);
            m_cParent = p;
            if (p != null) p.m_listChildren.Add(this);
            else if (!go.m_bAsset) Engine.s_listRoots.Add(go);
            if (worldPositionStays)
            {
                if (p == null) { m_vLocalPos = vPos; m_qLocalRot = qRot; m_vLocalScale = vScale; }
                else
                {
                    m_vLocalPos = p.InverseTransformPoint(vPos);
                    m_qLocalRot = Conj(p.WorldRot) * qRot;
                    Vector3 vP = p.LossyScale;
                    m_vLocalScale = new Vector3(Div(vScale.x, vP.x), Div(vScale.y, vP.y), Div(vScale.z, vP.z));
                }
            }
            if (bWasActive != go.activeInHierarchy) Engine.ActiveChanged(go, !bWasActive);
        }
        public void DetachChildren()
        {
            foreach (Transform t in m_listChildren.ToArray()) t.SetParent(null, true);
        }

        // 依路徑 ("a/b") 找子節點, 含未啟用的
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string strPart in name.Split('/'))
            {
                Transform cFound = null;
                foreach (Transform c in t.m_listChildren)
                    if (c.m_cGameObject.name == strPart && !c.m_bDestroyed) { cFound = c; break; }
                if (cFound == null) return null;
                t = cFound;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 p = m_vLocalPos + Norm(m_qLocalRot) * Vector3.Scale(m_vLocalScale, v);
            return m_cParent == null ? p : m_cParent.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (m_cParent != null) v = m_cParent.InverseTransformPoint(v);
            return InvLocal(v - m_vLocalPos);
        }
        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 p = Norm(m_qLocalRot) * Vector3.Scale(m_vLocalScale, v);
            return m_cParent == null ? p : m_cParent.TransformVector(p);
        }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            if (m_cParent != null) v = m_cParent.InverseTransformVector(v);
            return InvLocal(v);
        }
        Vector3 InvLocal(Vector3 v)
        {
            v = Conj(m_qLocalRot) * v;
            return new Vector3(Div(v.x, m_vLocalScale.x), Div(v.y, m_vLocalScale.y), Div(v.z, m_vLocalScale.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        static Quaternion Norm(Quaternion q)
        {
            float f = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return f == 0f ? new Quaternion(0f, 0f, 0f, 1f) : new Quaternion(q.x / f, q.y / f, q.z / f, q.w / f);
        }
        static Quaternion Conj(Quaternion q) { q = Norm(q); return new Quaternion(-q.x, -q.y, -q.z, q.w); }
    }
}
