// Stand-in of the Unity engine's prefab assets: written for this project's headless build, not the engine itself.
// The engine keeps a form's view (a prefab) in a binary asset; here a view is a plain text that becomes the same
// GameObject tree. Such a text is read where the engine would read the prefab: a downloaded bundle whose bytes
// start with "#view" (AssetBundle), and "<path>.view" under the Resources folder (Resources.Load). In a bundle, a root
// line that names only an asset type that isn't a component ("BGM0001 AudioClip") makes the bundle's asset a blank one.
//
// Format: the first line is "#view"; then one object a line, "#" starts a comment line:
//   <path> [Component ...] [member=value ...]
// The first object line is the root (its path is its name); the other paths are relative to the root, and the
// objects between are made plain. A component is named by its type name (engine, NGUI or the game's own).
// member=value sets an inspector value: "active", "tag", "layer", "pos" (x,y,z), "scale" (x,y,z) on the object,
// anything else on the last named component that has that field or property ("Type.member=value" names it).
// A value in "..." may hold spaces (\n, \" and \\ inside); "@path" is the object at that path (relative to the root)
// or its component of the member's type; arrays and lists take values split by ",". An asset that the project doesn't
// ship (a Font, a Material ...) named without "@" is a blank one of that name, as missing art is.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class ViewText
    {
        public const string C_Head = "#view";

        public static bool IsView(byte[] aryBytes)
        {
            int iStart = aryBytes != null && aryBytes.Length >= 3 && aryBytes[0] == 0xEF && aryBytes[1] == 0xBB && aryBytes[2] == 0xBF ? 3 : 0;
            if (aryBytes == null || aryBytes.Length < iStart + C_Head.Length) return false;
            return Encoding.ASCII.GetString(aryBytes, iStart, C_Head.Length) == C_Head;
        }

        // 包 (bundle) 的主資產: 根一行只寫一個不是元件的資產類別 (如 "BGM0001 AudioClip") 時, 是該名稱的空白資產
        // (沒有的美術或聲音); 否則是物件樹 (Parse)
        public static Object ParseAsset(string strText, string strSource)
        {
            string[] aryLines = strText.Replace("\r", "").Split('\n');
            for (int iLine = 1; iLine < aryLines.Length; iLine++)
            {
                string strLine = aryLines[iLine].Trim();
                if (strLine.Length == 0 || strLine[0] == '#') continue;
                List<string> listTok = Split(strLine);
                Type tp = listTok.Count == 2 ? typeof(Object).Assembly.GetType("UnityEngine." + listTok[1]) : null;
                if (tp == null || !typeof(Object).IsAssignableFrom(tp) || typeof(Component).IsAssignableFrom(tp) || tp == typeof(GameObject)) break;
                Object oBlank = (Object)Activator.CreateInstance(tp);
                oBlank.name = listTok[0];
                return oBlank;
            }
            return Parse(strText, strSource);
        }

        // 讀入文字檢視, 傳回 prefab 的根 (不在場景中, 由 Object.Instantiate 複製)
        public static GameObject Parse(string strText, string strSource)
        {
            GameObject oRoot = null;
            List<KeyValuePair<int, string[]>> listValues = new List<KeyValuePair<int, string[]>>();
            List<GameObject> listObjs = new List<GameObject>();
            string[] aryLines = strText.Replace("\r", "").Split('\n');
            for (int iLine = 1; iLine < aryLines.Length; iLine++)
            {
                string strLine = aryLines[iLine].Trim();
                if (strLine.Length == 0 || strLine[0] == '#') continue;
                List<string> listTok = Split(strLine);
                GameObject go;
                if (oRoot == null)
                {
                    oRoot = go = Engine.CreatePrefab(listTok[0]);
                }
                else
                {
                    go = Path(oRoot, listTok[0], true);
                }
                List<string> listSet = new List<string>();
                for (int i = 1; i < listTok.Count; i++)
                {
                    if (listTok[i].IndexOf('=') > 0)
                    {
                        listSet.Add(listTok[i]);
                        continue;
                    }
                    Type tp = GameObject.ComponentType(listTok[i]);
                    if (tp == null) Debug.LogError(strSource + ":" + (iLine + 1) + ": no component type '" + listTok[i] + "'");
                    else if (go.GetComponent(tp) == null || tp == typeof(Transform)) go.AddComponent(tp);
                }
                listObjs.Add(go);
                listValues.Add(new KeyValuePair<int, string[]>(iLine, listSet.ToArray()));
            }
            if (oRoot == null) return null;
            // 值在整棵樹建好後才設 (@path 可指向後面的物件)
            for (int i = 0; i < listObjs.Count; i++)
            {
                foreach (string strSet in listValues[i].Value)
                {
                    try { SetValue(oRoot, listObjs[i], strSet); }
                    catch (Exception e) { Debug.LogError(strSource + ":" + (listValues[i].Key + 1) + ": " + strSet + ": " + e.Message); }
                }
            }
            return oRoot;
        }

        static GameObject Path(GameObject oRoot, string strPath, bool bMake)
        {
            Transform t = oRoot.transform;
            foreach (string strName in strPath.Split('/'))
            {
                Transform tChild = t.Find(strName);
                if (tChild == null)
                {
                    if (!bMake) return null;
                    GameObject go = new GameObject(strName);
                    go.transform.SetParent(t, false);
                    tChild = go.transform;
                }
                t = tChild;
            }
            return t.gameObject;
        }

        static List<string> Split(string strLine)
        {
            List<string> list = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool bQuote = false, bAny = false;
            for (int i = 0; i < strLine.Length; i++)
            {
                char c = strLine[i];
                if (bQuote && c == '\\' && i + 1 < strLine.Length)
                {
                    char n = strLine[++i];
                    sb.Append(n == 'n' ? '\n' : n);
                }
                else if (c == '"') { bQuote = !bQuote; bAny = true; }
                else if (!bQuote && (c == ' ' || c == '\t'))
                {
                    if (bAny || sb.Length > 0) list.Add(sb.ToString());
                    sb.Clear();
                    bAny = false;
                }
                else sb.Append(c);
            }
            if (bAny || sb.Length > 0) list.Add(sb.ToString());
            return list;
        }

        static void SetValue(GameObject oRoot, GameObject go, string strSet)
        {
            int iEq = strSet.IndexOf('=');
            string strMember = strSet.Substring(0, iEq), strValue = strSet.Substring(iEq + 1);
            switch (strMember)
            {
                case "active": go.SetActive(bool.Parse(strValue)); return;
                case "tag": go.tag = strValue; return;
                case "layer": go.layer = int.Parse(strValue); return;
                case "pos": go.transform.localPosition = (Vector3)Convert(oRoot, typeof(Vector3), strValue); return;
                case "scale": go.transform.localScale = (Vector3)Convert(oRoot, typeof(Vector3), strValue); return;
            }
            string strType = null;
            int iDot = strMember.LastIndexOf('.');
            if (iDot > 0)
            {
                strType = strMember.Substring(0, iDot);
                strMember = strMember.Substring(iDot + 1);
            }
            Component[] aryComps = go.GetComponents<Component>();
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            for (int i = aryComps.Length - 1; i >= 0; i--)
            {
                Type tp = aryComps[i].GetType();
                if (strType != null && tp.Name != strType && tp.FullName != strType) continue;
                for (Type tFind = tp; tFind != null; tFind = tFind.BaseType)
                {
                    FieldInfo f = tFind.GetField(strMember, F | BindingFlags.DeclaredOnly);
                    if (f != null)
                    {
                        f.SetValue(aryComps[i], Convert(oRoot, f.FieldType, strValue));
                        return;
                    }
                    PropertyInfo p = tFind.GetProperty(strMember, F | BindingFlags.DeclaredOnly);
                    if (p != null && p.CanWrite)
                    {
                        p.SetValue(aryComps[i], Convert(oRoot, p.PropertyType, strValue));
                        return;
                    }
                }
            }
            throw new MissingMemberException("no component of '" + go.name + "' has '" + strMember + "'");
        }

        static object Convert(GameObject oRoot, Type tp, string strValue)
        {
            if (tp == typeof(string)) return strValue;
            if (tp.IsEnum) return Enum.Parse(tp, strValue);
            if (tp == typeof(Vector3) || tp == typeof(Vector2) || tp == typeof(Color))
            {
                string[] ary = strValue.Split(',');
                float[] aryF = new float[4] { 0, 0, 0, 1 };
                for (int i = 0; i < ary.Length && i < 4; i++) aryF[i] = float.Parse(ary[i], System.Globalization.CultureInfo.InvariantCulture);
                if (tp == typeof(Vector3)) return new Vector3(aryF[0], aryF[1], aryF[2]);
                if (tp == typeof(Vector2)) return new Vector2(aryF[0], aryF[1]);
                return new Color(aryF[0], aryF[1], aryF[2], aryF[3]);
            }
            if (tp.IsArray || (tp.IsGenericType && tp.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type tElem = tp.IsArray ? tp.GetElementType() : tp.GetGenericArguments()[0];
                string[] ary = strValue.Length == 0 ? new string[0] : strValue.Split(',');
                IList list = tp.IsArray ? (IList)Array.CreateInstance(tElem, ary.Length) : (IList)Activator.CreateInstance(tp);
                for (int i = 0; i < ary.Length; i++)
                {
                    object o = Convert(oRoot, tElem, ary[i]);
                    if (tp.IsArray) list[i] = o;
                    else list.Add(o);
                }
                return list;
            }
            if (typeof(Object).IsAssignableFrom(tp))
            {
                if (!strValue.StartsWith("@"))
                {
                    if (tp == typeof(GameObject) || typeof(Component).IsAssignableFrom(tp) || tp.GetConstructor(Type.EmptyTypes) == null)
                        throw new FormatException("a reference is written @path");
                    Object oBlank = (Object)Activator.CreateInstance(tp);
                    oBlank.name = strValue;
                    return oBlank;
                }
                GameObject go = strValue.Length == 1 ? oRoot : Path(oRoot, strValue.Substring(1), false);
                if (go == null) throw new FormatException("no object at " + strValue);
                if (tp.IsAssignableFrom(typeof(GameObject))) return go;
                if (tp == typeof(Transform)) return go.transform;
                Component c = go.GetComponent(tp);
                if (c == null) throw new FormatException(strValue + " has no " + tp.Name);
                return c;
            }
            return System.Convert.ChangeType(strValue, tp, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
