// Stand-in of the Unity engine (UnityEngine.TextAsset): written for this project's headless build, not the engine itself.
// Holds the raw bytes of a text or binary file; text is those bytes read as UTF-8 (a BOM is dropped).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string strText) : this(Encoding.UTF8.GetBytes(strText ?? "")) { }
        public TextAsset(byte[] aBytes) { m_Bytes = aBytes ?? new byte[0]; }

        public byte[] bytes { get { return m_Bytes; } }

        public string text
        {
            get
            {
                int iStart = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, iStart, m_Bytes.Length - iStart);
            }
        }

        public override string ToString() { return text; }
    }
}
