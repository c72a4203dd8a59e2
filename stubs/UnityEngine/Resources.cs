// Stand-in of the Unity engine (UnityEngine.Resources): written for this project's headless build, not the engine itself.
// Load looks first in a registry that the start fills (Register), then for a file under the folder named by the
// environment variable UNITY_STANDIN_RESOURCES (default "<current dir>/Resources"): "<path>.txt", ".bytes", ... gives a
// TextAsset, and "<path>.view" a GameObject tree (a prefab, ViewText). Anything else isn't there: null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] sc_TextExts = { ".txt", ".bytes", ".csv", ".xml", ".json", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<string, Object> s_Registry = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly object s_Lock = new object();

        public static string RootFolder
        {
            get
            {
                string strRoot = Environment.GetEnvironmentVariable("UNITY_STANDIN_RESOURCES");
                return string.IsNullOrEmpty(strRoot) ? Path.Combine(Directory.GetCurrentDirectory(), "Resources") : strRoot;
            }
        }

        static string Key(string strPath) { return (strPath ?? "").Replace('\\', '/').Trim('/'); }

        // 啟動時登記資源 (prefab, atlas, clip ...), 之後 Load(strPath) 傳回它
        public static void Register(string strPath, Object oAsset)
        {
            lock (s_Lock)
            {
                if (oAsset == null) s_Registry.Remove(Key(strPath));
                else s_Registry[Key(strPath)] = oAsset;
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string strKey = Key(path);
            Object o;
            lock (s_Lock)
            {
                if (s_Registry.TryGetValue(strKey, out o) && o != null && systemTypeInstance.IsInstanceOfType(o)) return o;
                if (s_Loaded.TryGetValue(strKey, out o) && o != null && systemTypeInstance.IsInstanceOfType(o)) return o;
            }
            string strView = Path.Combine(RootFolder, strKey + ".view");
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) && File.Exists(strView))
            {
                GameObject go = ViewText.Parse(File.ReadAllText(strView), strView);
                lock (s_Lock) s_Loaded[strKey] = go;
                return go;
            }
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (string strExt in sc_TextExts)
            {
                string strFile = Path.Combine(RootFolder, strKey + strExt);
                if (!File.Exists(strFile)) continue;
                TextAsset txt = new TextAsset(File.ReadAllBytes(strFile));
                txt.name = Path.GetFileName(strKey);
                lock (s_Lock) s_Loaded[strKey] = txt;
                return txt;
            }
            return null;
        }

        // Editor-only call in the engine: reads the file at that project path (relative to the current folder).
        public static T LoadAssetAtPath<T>(string assetPath) where T : Object
        {
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && File.Exists(assetPath))
            {
                TextAsset txt = new TextAsset(File.ReadAllBytes(assetPath));
                txt.name = Path.GetFileNameWithoutExtension(assetPath);
                return txt as T;
            }
            return null;
        }

        // Drops a loaded asset: the next Load reads it again.
        public static void UnloadAsset(Object assetToUnload)
        {
            lock (s_Lock)
            {
                foreach (KeyValuePair<string, Object> kv in s_Loaded)
                    if (ReferenceEquals(kv.Value, assetToUnload)) { s_Loaded.Remove(kv.Key); break; }
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            lock (s_Lock) s_Loaded.Clear();
            return new AsyncOperation { m_bDone = true, m_fProgress = 1f };
        }

        // Every object of that type that is known here: registered and loaded assets (with the trees of registered
        // prefabs) and the scene's objects (the GameObjects under Engine's roots and their components).
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> list = new List<Object>();
            HashSet<Object> seen = new HashSet<Object>();
            lock (s_Lock)
            {
                foreach (Object o in s_Registry.Values) Collect(o, type, list, seen);
                foreach (Object o in s_Loaded.Values) Collect(o, type, list, seen);
            }
            foreach (GameObject go in Engine.s_listRoots.ToArray()) Collect(go, type, list, seen);
            return list.ToArray();
        }

        static void Collect(Object o, Type type, List<Object> list, HashSet<Object> seen)
        {
            if (ReferenceEquals(o, null) || o.m_bDestroyed || !seen.Add(o)) return;
            if (type.IsInstanceOfType(o)) list.Add(o);
            GameObject go = o as GameObject;
            if (go == null) return;
            foreach (Component c in go.m_listComps.ToArray()) Collect(c, type, list, seen);
            foreach (Transform t in go.transform.m_listChildren.ToArray()) Collect(t.gameObject, type, list, seen);
        }
    }
}
