// Stand-in of the Unity engine (immediate-mode GUI: GUI, GUIStyle, GUIStyleState, GUISkin, GUIUtility, Event, EventType, EventModifiers,
// Graphics, TextAnchor, Matrix4x4): written for this project's headless build, not the engine itself.
// Nothing is drawn and no GUI event ever happens (Event.current is null, buttons are never clicked); the GUI state
// (colours, matrix, focused control) is kept.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight,
    }

    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6,
        Repaint = 7, Layout = 8, Ignore = 11, Used = 12,
    }

    [System.Flags]
    public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8 }

    public class Event
    {
        public static Event current { get; set; }

        public EventType type;
        public EventType rawType;
        public KeyCode keyCode;
        public EventModifiers modifiers;

        public bool isMouse
        {
            get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag; }
        }

        public void Use() { type = EventType.Used; }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
        public Vector2 contentOffset;
        public RectOffset padding = new RectOffset();
        public RectOffset border = new RectOffset();

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            fontSize = other.fontSize;
            alignment = other.alignment;
            contentOffset = other.contentOffset;
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
        }
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
    }

    public static class GUI
    {
        static string s_strNextControlName;
        static string s_strFocusedControl = "";

        public static Color color = Color.white;
        public static Color contentColor = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static GUISkin skin = new GUISkin();

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        /// <summary>
        /// Always returns false in this stub, so code under a button never runs; Unity returns true
        /// in the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
        /// <summary>
        /// Gives back text unchanged and reads neither maxLength nor style, where Unity cuts a
        /// longer text to maxLength. It still clears the name from SetNextControlName, so the name
        /// applies to this one control only.
        /// </summary>
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            s_strNextControlName = null;
            return text;
        }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void SetNextControlName(string name) { s_strNextControlName = name; }
        /// <summary>
        /// s_strFocusedControl is never assigned, so this always returns the empty string here;
        /// Unity returns the name of whichever named control has keyboard focus.
        /// </summary>
        public static string GetNameOfFocusedControl() { return s_strFocusedControl; }
    }

    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            GUI.matrix = Matrix4x4.Translate(pivotPoint) * Matrix4x4.Scale(new Vector3(scale.x, scale.y, 1f))
                       * Matrix4x4.Translate(-pivotPoint) * GUI.matrix;
        }
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            GUI.matrix = Matrix4x4.Translate(pivotPoint) * Matrix4x4.RotateZ(angle)
                       * Matrix4x4.Translate(-pivotPoint) * GUI.matrix;
        }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color) { }
    }

    /// <summary>
    /// A null array stands for the identity, so new Matrix4x4() and default(Matrix4x4) read as the
    /// identity in this stub, while in Unity they are all zeros and only Matrix4x4.identity is the
    /// identity.
    /// </summary>
    public struct Matrix4x4
    {
        // m[row, column], row-major.
        float[] m_a;

        float this[int r, int c]
        {
            get { return m_a == null ? (r == c ? 1f : 0f) : m_a[r * 4 + c]; }
            set { if (m_a == null) m_a = new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }; m_a[r * 4 + c] = value; }
        }

        public static Matrix4x4 identity { get { return new Matrix4x4(); } }

        internal static Matrix4x4 Translate(Vector3 v)
        {
            Matrix4x4 m = identity;
            m[0, 3] = v.x; m[1, 3] = v.y; m[2, 3] = v.z;
            return m;
        }
        internal static Matrix4x4 Scale(Vector3 v)
        {
            Matrix4x4 m = identity;
            m[0, 0] = v.x; m[1, 1] = v.y; m[2, 2] = v.z;
            return m;
        }
        internal static Matrix4x4 RotateZ(float fDegrees)
        {
            float r = fDegrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
            Matrix4x4 m = identity;
            m[0, 0] = c; m[0, 1] = -s; m[1, 0] = s; m[1, 1] = c;
            return m;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 m = identity;
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                {
                    float f = 0f;
                    for (int k = 0; k < 4; k++) f += a[r, k] * b[k, c];
                    m[r, c] = f;
                }
            return m;
        }
    }
}
