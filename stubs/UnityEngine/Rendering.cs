// Stand-in of the Unity engine (Texture, Texture2D, RenderTexture, Material, Shader, Font, Mesh, Camera):
// written for this project's headless build, not the engine itself. Nothing is rendered; values are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // Keeps a colour array of width x height; LoadImage keeps the file's bytes (no image decoder here).
    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        byte[] m_ImageBytes;

        public Texture2D(int iWidth, int iHeight)
        {
            width = iWidth;
            height = iHeight;
            m_Pixels = new Color[iWidth * iHeight];
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here, while Unity clamps or repeats them
            // according to the texture's wrap mode.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return m_Pixels[y * width + x];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            m_Pixels[y * width + x] = color;
        }
        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            System.Array.Copy(colors, m_Pixels, System.Math.Min(colors.Length, m_Pixels.Length));
        }
        /// <summary>
        /// Empty body: Unity uploads the changed pixels to the GPU here.
        /// </summary>
        public void Apply() { }

        public bool LoadImage(byte[] data)
        {
            // Keeps the bytes and gives true for any non-empty array, while Unity decodes PNG or
            // JPG data and resizes the texture; width, height and pixels stay unchanged here.
            m_ImageBytes = data;
            return data != null && data.Length > 0;
        }
    }

    public class RenderTexture : Texture
    {
        public int depth;

        public RenderTexture(int iWidth, int iHeight, int iDepth) { width = iWidth; height = iHeight; depth = iDepth; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            lock (s_Shaders)
            {
                Shader s;
                if (!s_Shaders.TryGetValue(name, out s))
                {
                    // Any unknown name makes and caches a new shader, while Unity returns null for
                    // a name it doesn't find.
                    s = new Shader();
                    s.name = name;
                    s_Shaders[name] = s;
                }
                return s;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Shader shader;

        public Material() { }
        public Material(Shader oShader) { shader = oShader; }
        public Material(Material source)
        {
            shader = source.shader;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float f; return m_Floats.TryGetValue(name, out f) ? f : 0f; }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { Color c; return m_Colors.TryGetValue(name, out c) ? c : Color.white; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
    }

    public class Font : Object
    {
    }

    public class Mesh : Object
    {
    }

    // An orthographic camera: the screen's height spans 2 x orthographicSize world units around the camera (its
    // position and rotation; as in the engine, the scale of its transform doesn't change what it sees).
    public class Camera : Behaviour
    {
        public float orthographicSize = 1f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float fAspect = Screen.width / (float)Screen.height;
            float x = (position.x / Screen.width * 2f - 1f) * orthographicSize * fAspect;
            float y = (position.y / Screen.height * 2f - 1f) * orthographicSize;
            return transform.position + transform.WorldRot * new Vector3(x, y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion q = transform.WorldRot;
            Vector3 v = new Quaternion(-q.x, -q.y, -q.z, q.w) * (position - transform.position);
            float fAspect = Screen.width / (float)Screen.height;
            return new Vector3((v.x / (orthographicSize * fAspect) + 1f) / 2f * Screen.width, (v.y / orthographicSize + 1f) / 2f * Screen.height, v.z);
        }
    }
}
