// Stand-in of the Unity engine (UnityEngine.GameObject): written for this project's headless build, not the engine itself.
// A GameObject holds its components (the Transform first) and lives in the one scene of Engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal List<Component> m_listComps = new List<Component>();
        internal bool m_bActiveSelf = true;
        internal bool m_bDontDestroy;
        internal bool m_bAsset;            // 資源 (prefab) 的根: 不在場景中, 不跑生命週期 (Engine.CreatePrefab)
        Transform m_cTransform;
        string m_strTag = "Untagged";
        static Dictionary<string, Type> s_dicTypeByName = new Dictionary<string, Type>();

        public GameObject() : this(null) { }
        public GameObject(string name)
        {
            this.name = name ?? "New Game Object";
            m_cTransform = new Transform();
            m_cTransform.m_cGameObject = this;
            m_listComps.Add(m_cTransform);
            Engine.s_listRoots.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_cTransform; } }
        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public string tag { get { return m_strTag; } set { m_strTag = value; } }
        public int layer { get; set; }
        public bool activeSelf { get { return m_bActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_bActiveSelf && !m_bDestroyed && (m_cTransform.m_cParent == null ? !m_bAsset : m_cTransform.m_cParent.m_cGameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_bActiveSelf == value || m_bDestroyed) return;
            bool bWas = activeInHierarchy;
            m_bActiveSelf = value;
            if (bWas != activeInHierarchy) Engine.ActiveChanged(this, !bWas);
        }

        // ---- 元件 ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_cTransform;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_cGameObject = this;
            m_listComps.Add(c);
            if (c is MonoBehaviour) Engine.Added((MonoBehaviour)c);
            return c;
        }
        // 以類別名稱加元件: 在所有已載入的組件中找該名稱的類別
        public Component AddComponent(string className)
        {
            Type t = ComponentType(className);
            if (t == null)
            {
                Debug.LogError("AddComponent: no component class named " + className);
                return null;
            }
            return AddComponent(t);
        }

        // 名稱 (或完整名稱) 為 className 的元件類別; 沒有為 null
        internal static Type ComponentType(string className)
        {
            Type t;
            lock (s_dicTypeByName)
            {
                if (!s_dicTypeByName.TryGetValue(className, out t))
                {
                    foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] aryTypes;
                        try { aryTypes = asm.GetTypes(); }
                        catch (ReflectionTypeLoadException e) { aryTypes = e.Types; }
                        foreach (Type tp in aryTypes)
                            if (tp != null && typeof(Component).IsAssignableFrom(tp) && (tp.Name == className || tp.FullName == className)) { t = tp; break; }
                        if (t != null) break;
                    }
                    s_dicTypeByName[className] = t;
                }
            }
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_listComps)
                if (c is T && !c.m_bDestroyed) return (T)(object)c;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_listComps)
                if (type.IsInstanceOfType(c) && !c.m_bDestroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_listComps)
                if (c.GetType().Name == type && !c.m_bDestroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_listComps)
                if (c is T && !c.m_bDestroyed) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            T[] ary = GetComponentsInChildren<T>(false);
            return ary.Length > 0 ? ary[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }
        void CollectInChildren<T>(List<T> list, bool bIncludeInactive)
        {
            if (!bIncludeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform t in m_cTransform.m_listChildren.ToArray())
                t.m_cGameObject.CollectInChildren(list, bIncludeInactive);
        }
        /// <summary>
        /// Also checks inactive objects and returns the first match walking up from this object.
        /// Unity's form without includeInactive only returns components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_cTransform; t != null; t = t.m_cParent)
            {
                T c = t.m_cGameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // ---- 場景搜尋 ----
        // 以名稱或路徑 ("a/b") 找場景中啟用的物件
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] ary = name.TrimStart('/').Split(new char[] { '/' }, 2);
                foreach (GameObject go in Engine.s_listRoots.ToArray())
                {
                    if (go.m_bDestroyed || go.name != ary[0]) continue;
                    Transform t = ary.Length > 1 ? go.transform.Find(ary[1]) : go.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.s_listRoots.ToArray())
            {
                GameObject r = FindIn(go, name);
                if (r != null) return r;
            }
            return null;
        }
        static GameObject FindIn(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (Transform t in go.m_cTransform.m_listChildren)
            {
                GameObject r = FindIn(t.m_cGameObject, name);
                if (r != null) return r;
            }
            return null;
        }
    }
}
