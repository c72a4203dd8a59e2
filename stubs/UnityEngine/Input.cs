// Stand-in of the Unity engine (UnityEngine.Input, KeyCode): written for this project's headless build, not the engine itself.
// The keys and mouse buttons are those that the device stand-in (stubs/Device/CommandReader.cs) presses: a key pressed
// between two frames is down in the next frame (GetKeyDown) and up in the frame after it (GetKeyUp); a mouse button's
// press and release (a touch) are each seen in the next frame. No text is typed here (UIInput gets it).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> s_setDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_setUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_setUpNext = new HashSet<KeyCode>();

        public static string inputString { get { return ""; } }
        public static string compositionString { get { return ""; } }

        public static bool GetKeyDown(KeyCode key) { return s_setDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_setUp.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static float GetAxis(string axisName) { return 0f; }

        // 裝置按下 (bDown) 或放開一個鍵, 下一幀看得到; bTap: 按下後再下一幀放開
        internal static void Press(KeyCode key, bool bDown, bool bTap = false)
        {
            (bDown ? s_setDown : s_setUp).Add(key);
            if (bTap) s_setUpNext.Add(key);
        }

        // 一幀結束: 這幀的按下與放開過去了, 輕按的鍵在下一幀放開
        internal static void EndFrame()
        {
            s_setDown.Clear();
            s_setUp.Clear();
            s_setUp.UnionWith(s_setUpNext);
            s_setUpNext.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32, Quote = 39,
        Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, PageUp = 280, PageDown = 281,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305,
        LeftControl = 306, RightAlt = 307, LeftAlt = 308, RightApple = 309, LeftApple = 310, SysReq = 317, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }
}
