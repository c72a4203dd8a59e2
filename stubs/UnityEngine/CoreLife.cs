// Stand-in of the Unity engine (finding a MonoBehaviour's lifecycle and named methods by reflection):
// written for this project's headless build, not the engine itself.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class CoreLife
    {
        public const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, LateUpdate = 4, OnDisable = 5, OnDestroy = 6, OnApplicationQuit = 7;
        static readonly string[] s_aryNames = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy", "OnApplicationQuit" };
        static Dictionary<Type, MethodInfo[]> s_dicLife = new Dictionary<Type, MethodInfo[]>();
        static Dictionary<(Type, string, bool), MethodInfo> s_dicNamed = new Dictionary<(Type, string, bool), MethodInfo>();

        // 類別的生命週期方法 (公開或私有, 在類別或其基底宣告), 每個類別找一次
        public static MethodInfo Get(MonoBehaviour mb, int iKind)
        {
            Type t = mb.GetType();
            MethodInfo[] ary;
            lock (s_dicLife)
            {
                if (!s_dicLife.TryGetValue(t, out ary))
                {
                    ary = new MethodInfo[s_aryNames.Length];
                    for (int i = 0; i < ary.Length; i++) ary[i] = Find(t, s_aryNames[i], Type.EmptyTypes);
                    s_dicLife[t] = ary;
                }
            }
            return ary[iKind];
        }

        static MethodInfo Find(Type t, string strName, Type[] aryArgs)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = aryArgs == null ? null : t.GetMethod(strName, F, null, aryArgs, null);
                if (m == null && aryArgs == null)
                    foreach (MethodInfo mi in t.GetMethods(F))
                        if (mi.Name == strName && mi.GetParameters().Length == 1) { m = mi; break; }
                if (m != null) return m;
            }
            return null;
        }

        // 以名稱呼叫方法 (Invoke / StartCoroutine(string)); 有參數時找單一參數的版本
        public static object CallByName(MonoBehaviour mb, string strName, object oArg, bool bWithArg)
        {
            bool bArg = bWithArg && oArg != null;
            MethodInfo m;
            var key = (mb.GetType(), strName, bArg);
            lock (s_dicNamed)
            {
                if (!s_dicNamed.TryGetValue(key, out m))
                {
                    m = bArg ? Find(mb.GetType(), strName, null) : null;
                    if (m == null) m = Find(mb.GetType(), strName, Type.EmptyTypes);
                    s_dicNamed[key] = m;
                }
            }
            if (m == null)
            {
                Debug.LogError("Trying to call method " + mb.GetType().Name + "." + strName + " which does not exist");
                return null;
            }
            return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new object[] { oArg } : null, null);
        }
    }
}
