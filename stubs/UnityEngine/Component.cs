// Stand-in of the Unity engine (UnityEngine.Component): written for this project's headless build, not the engine itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject m_cGameObject;

        public GameObject gameObject { get { return m_cGameObject; } }
        public Transform transform { get { return m_cGameObject.transform; } }
        public override string name
        {
            // Without a GameObject, the name falls back to the base Object's name. In Unity every
            // component belongs to a GameObject, and its name always reads and writes that
            // GameObject's name.
            get { return m_cGameObject != null ? m_cGameObject.name : base.name; }
            set { if (m_cGameObject != null) m_cGameObject.name = value; else base.name = value; }
        }
        public Renderer renderer { get { return m_cGameObject.GetComponent<Renderer>(); } }
        public Collider collider { get { return m_cGameObject.GetComponent<Collider>(); } }
        public string tag
        {
            get { return m_cGameObject.tag; }
            set { m_cGameObject.tag = value; }
        }

        public T GetComponent<T>() { return m_cGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_cGameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_cGameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_cGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_cGameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_cGameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_cGameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_cGameObject.GetComponentInParent<T>(); }
    }
}
