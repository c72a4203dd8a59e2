// Stand-in of the Unity engine (UnityEngine.AssetBundle): written for this project's headless build, not the engine itself.
// There is no real bundle format here: a bundle made from bytes holds those bytes as one TextAsset, which is its
// mainAsset and what Load of any name returns (when the asked type fits); bytes that hold a text view (ViewText)
// give that view's GameObject tree instead, or a blank asset when the view's root names an asset type (ViewText.ParseAsset).
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        Object m_MainAsset;

        public Object mainAsset { get { return m_MainAsset; } }

        internal static AssetBundle CreateFromMemoryImmediate(byte[] binary, string strName)
        {
            AssetBundle b = new AssetBundle();
            if (ViewText.IsView(binary))
            {
                b.m_MainAsset = ViewText.ParseAsset(System.Text.Encoding.UTF8.GetString(binary), strName);
            }
            else
            {
                TextAsset txt = new TextAsset(binary);
                txt.name = strName;
                b.m_MainAsset = txt;
            }
            b.name = strName;
            return b;
        }

        public Object Load(string name) { return Load(name, typeof(Object)); }
        public Object Load(string name, Type type)
        {
            return m_MainAsset != null && type.IsInstanceOfType(m_MainAsset) ? m_MainAsset : null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && m_MainAsset != null) Object.DestroyImmediate(m_MainAsset);
            m_MainAsset = null;
        }
    }
}
