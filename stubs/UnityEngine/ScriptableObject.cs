// Stand-in of the Unity engine (UnityEngine.ScriptableObject): written for this project's headless build, not the engine itself.
// CreateInstance makes the object and calls its Awake and OnEnable messages, as the engine does.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.SendMessageToSelf("Awake");
            o.SendMessageToSelf("OnEnable");
            return o;
        }

        internal void SendMessageToSelf(string strMethod)
        {
            for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(strMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (mi != null)
                {
                    mi.Invoke(this, null);
                    return;
                }
            }
        }
    }
}
