// Stand-in of the Unity engine (UnityEngine.Object): written for this project's headless build, not the engine itself.
// A destroyed Object compares equal to null and tests false, as in the engine.
using System;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool m_bDestroyed;
        internal bool m_bDestroyPending;
        string m_strName;

        public virtual string name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool bANull = IsNull(a), bBNull = IsNull(b);
            if (bANull || bBNull) return bANull && bBNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_bDestroyed; }

        // 複製: GameObject/Component 深拷貝整棵樹, 其他資源淺拷貝
        public static Object Instantiate(Object original)
        {
            if (original is GameObject) return CoreClone.CloneTree((GameObject)original);
            if (original is Component)
            {
                Component c = (Component)original;
                return CoreClone.CloneTree(c.gameObject, c);
            }
            // 有複製建構子 (如 Material(Material)) 的用它, 否則淺拷貝
            System.Reflection.ConstructorInfo ci = original.GetType().GetConstructor(new Type[] { original.GetType() });
            Object o = ci != null ? (Object)ci.Invoke(new object[] { original }) : (Object)original.MemberwiseClone();
            o.m_bDestroyed = false;
            o.m_bDestroyPending = false;
            o.name = original.name + "(Clone)";
            return o;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }
        /// <summary>
        /// allowDestroyingAssets is not read in this method, while Unity refuses to destroy an
        /// asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.m_bDontDestroy = true;
        }
    }
}
