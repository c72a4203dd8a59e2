// Stand-in of the Unity engine (UnityEngine.Application): written for this project's headless build, not the engine itself.
// Scenes are built by code: the start program registers a build function per scene name (RegisterScene).
// The data folders lie under the folder named by the environment variable UNITY_STANDIN_DATA (default ./data).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXWebPlayer,
        WindowsWebPlayer,
        Android,
        LinuxPlayer,
    }

    public static class Application
    {
        internal static Dictionary<string, Action> s_dicScenes = new Dictionary<string, Action>();
        internal static string s_strLoadedLevel = "";
        internal static string s_strPendingLevel;
        internal static AsyncOperation s_opPending;
        internal static bool s_bQuit;

        // 登記場景: 載入名為 strSceneName 的場景時呼叫 fnBuild 建立它的物件
        public static void RegisterScene(string strSceneName, Action fnBuild) { s_dicScenes[strSceneName] = fnBuild; }

        public static string loadedLevelName { get { return s_strLoadedLevel; } }
        public static bool isLoadingLevel { get { return s_strPendingLevel != null; } }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }

        // 場景在本幀結束時載入
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            if (s_opPending != null) s_opPending.m_bDone = true;
            s_strPendingLevel = levelName;
            s_opPending = new AsyncOperation();
            return s_opPending;
        }

        public static void Quit() { s_bQuit = true; }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        public static void ExternalEval(string script) { Debug.Log("Application.ExternalEval: " + script); }

        static string Root
        {
            get
            {
                string s = Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
                return string.IsNullOrEmpty(s) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : Path.GetFullPath(s);
            }
        }
        static string Dir(string strSub)
        {
            string s = Path.Combine(Root, strSub);
            Directory.CreateDirectory(s);
            return s.Replace('\\', '/');
        }
        public static string dataPath { get { return Dir("Data"); } }
        public static string persistentDataPath { get { return Dir("persistent"); } }
        public static string streamingAssetsPath { get { return Dir("Data/StreamingAssets"); } }
        public static string temporaryCachePath { get { return Dir("cache"); } }
    }
}
