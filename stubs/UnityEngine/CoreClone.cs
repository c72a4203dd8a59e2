// Stand-in of the Unity engine (Object.Instantiate of a GameObject tree): written for this project's headless build,
// not the engine itself. Copies the tree with its components; their fields are copied by reflection, and references
// to objects/components inside the copied tree point to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class CoreClone
    {
        public static Object CloneTree(GameObject goSrc, Component cWant = null)
        {
            Dictionary<Object, Object> dicMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject goNew;
            Engine.s_iSuspend++;
            try
            {
                goNew = CopyObject(goSrc, null, dicMap);
                goNew.name = goSrc.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> kv in dicMap)
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, dicMap);
            }
            finally { Engine.s_iSuspend--; }
            if (goNew.activeSelf) Engine.ActiveChanged(goNew, true);
            return cWant == null ? goNew : dicMap[cWant];
        }

        static GameObject CopyObject(GameObject goSrc, Transform tParent, Dictionary<Object, Object> dicMap)
        {
            GameObject go = new GameObject(goSrc.name);
            dicMap[goSrc] = go;
            dicMap[goSrc.transform] = go.transform;
            go.m_bActiveSelf = goSrc.m_bActiveSelf;
            go.tag = goSrc.tag;
            go.layer = goSrc.layer;
            if (tParent != null) go.transform.SetParent(tParent, false);
            go.transform.m_vLocalPos = goSrc.transform.m_vLocalPos;
            go.transform.m_qLocalRot = goSrc.transform.m_qLocalRot;
            go.transform.m_vLocalScale = goSrc.transform.m_vLocalScale;
            foreach (Component c in goSrc.m_listComps)
            {
                if (c is Transform || c.m_bDestroyed) continue;
                Component cNew = go.AddComponent(c.GetType());
                if (c is Behaviour) ((Behaviour)cNew).m_bEnabled = ((Behaviour)c).m_bEnabled;
                dicMap[c] = cNew;
            }
            foreach (Transform t in goSrc.transform.m_listChildren)
                if (!t.m_cGameObject.m_bDestroyed) CopyObject(t.m_cGameObject, go.transform, dicMap);
            return go;
        }

        // 複製元件自身類別 (到引擎基底類別為止) 的欄位
        static void CopyFields(Object oSrc, Object oDst, Dictionary<Object, Object> dicMap)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = oSrc.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(F))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Every declared field is copied, private ones included. Unity's Instantiate
                    // copies only serialized fields (public or [SerializeField]) and leaves the
                    // rest as the new component's constructor set them. A field holding a
                    // core-library class such as a Dictionary is returned as is, so the source and
                    // the clone share it.
                    f.SetValue(oDst, CopyValue(f.GetValue(oSrc), dicMap, 0));
                }
            }
        }

        // 值的複本: 物件參考指向複製出的物件; 陣列, List 與專案或外掛的 [Serializable] 類別 (如 NGUI 的 EventDelegate)
        // 如引擎的序列化般逐欄複製 (至多 7 層)
        static object CopyValue(object v, Dictionary<Object, Object> dicMap, int iDepth)
        {
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object oMapped;
                return dicMap.TryGetValue(o, out oMapped) ? oMapped : o;
            }
            Array ary = v as Array;
            if (ary != null)
            {
                Array aryNew = (Array)ary.Clone();
                for (int i = 0; i < aryNew.Length && aryNew.Rank == 1; i++) aryNew.SetValue(CopyValue(ary.GetValue(i), dicMap, iDepth + 1), i);
                return aryNew;
            }
            if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v) list.Add(CopyValue(e, dicMap, iDepth + 1));
                return list;
            }
            Type tp = v != null ? v.GetType() : null;
            if (tp != null && tp.IsClass && tp.IsSerializable && tp.Assembly != typeof(object).Assembly && !(v is Delegate) && iDepth < 7)
            {
                object oNew = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(tp);
                // Fields of serializable project classes are copied whether public or private
                // unless they are marked [NonSerialized]. Unity serializes only their public and
                // [SerializeField] fields.
                for (Type t = tp; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                            f.SetValue(oNew, CopyValue(f.GetValue(v), dicMap, iDepth + 1));
                return oNew;
            }
            return v;
        }
    }
}
