// Stand-in of the Unity engine (the frame loop, scene, lifecycle, coroutines, Invoke, Destroy): written for this
// project's headless build, not the engine itself. The start program builds its first objects (or calls
// LoadFirstScene) and then calls Run; tests call Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        class CoreInvokeRec
        {
            public MonoBehaviour cOwner;
            public string strName;
            public float fTime, fRepeat;
            public bool bDone;
        }

        internal static List<GameObject> s_listRoots = new List<GameObject>();
        static List<MonoBehaviour> s_listBehaviours = new List<MonoBehaviour>();
        static List<Coroutine> s_listCoroutines = new List<Coroutine>();
        static List<CoreInvokeRec> s_listInvokes = new List<CoreInvokeRec>();
        static List<KeyValuePair<Object, float>> s_listDestroys = new List<KeyValuePair<Object, float>>();
        internal static int s_iSuspend;     // 複製物件樹時暫停生命週期

        // ---- 主迴圈 ----
        // 每幀以實際經過時間跑一幀, 每秒 Application.targetFrameRate 幀 (未設時約 30 幀), 直到 Application.Quit (或跑完 iMaxFrames 幀);
        // fnBetweenFrames (裝置的輸入) 在每幀之前呼叫
        public static void Run(int iMaxFrames = -1, Action fnBetweenFrames = null)
        {
            Stopwatch sw = Stopwatch.StartNew();
            double dLast = -1.0 / 30;
            for (int i = 0; !Application.s_bQuit && (iMaxFrames < 0 || i < iMaxFrames); i++)
            {
                if (fnBetweenFrames != null) fnBetweenFrames();
                double dNow = sw.Elapsed.TotalSeconds;
                Step((float)(dNow - dLast));
                dLast = dNow;
                // A targetFrameRate of zero or below paces the loop at 30 frames a second. In
                // Unity the default of -1 means the platform's default rate, which on desktop is
                // unthrottled.
                int iWait = (int)((1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30) - (sw.Elapsed.TotalSeconds - dNow)) * 1000);
                if (iWait > 0) Thread.Sleep(iWait);
            }
            if (Application.s_bQuit)
            {
                foreach (MonoBehaviour mb in s_listBehaviours.ToArray())
                    if (!mb.m_bDestroyed && mb.m_bAwoken) CallLife(mb, CoreLife.OnApplicationQuit);
                foreach (GameObject go in s_listRoots.ToArray()) DestroyNow(go);
            }
        }

        // 跑剛好一幀: Start, Update, Invoke, 協程, LateUpdate, 幀尾協程, 延後的 Destroy, 場景載入
        public static void Step(float fDeltaTime)
        {
            Time.Advance(fDeltaTime);
            s_listBehaviours.RemoveAll(mb => mb.m_bDestroyed);
            MonoBehaviour[] ary = s_listBehaviours.ToArray();
            foreach (MonoBehaviour mb in ary)
                if (!mb.m_bStarted && Live(mb)) { mb.m_bStarted = true; CallLife(mb, CoreLife.Start); }
            foreach (MonoBehaviour mb in ary)
                if (mb.m_bStarted && Live(mb)) CallLife(mb, CoreLife.Update);
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in ary)
                if (mb.m_bStarted && Live(mb)) CallLife(mb, CoreLife.LateUpdate);
            RunCoroutines(true);
            for (int iPass = 0; iPass < 8 && RunDestroys(); iPass++) { }
            Input.EndFrame();
            string strLevel = Application.s_strPendingLevel;
            if (strLevel != null)
            {
                AsyncOperation op = Application.s_opPending;
                LoadFirstScene(strLevel);
                if (Application.s_opPending == op) { Application.s_strPendingLevel = null; Application.s_opPending = null; }
                op.m_fProgress = 1f;
                op.m_bDone = true;
            }
        }

        // 全部清掉 (測試用): 銷毀所有物件, 時間歸零; 已登記的場景保留
        public static void Reset()
        {
            for (int iPass = 0; iPass < 4 && s_listRoots.Count > 0; iPass++)
                foreach (GameObject go in s_listRoots.ToArray()) DestroyNow(go);
            s_listRoots.Clear();
            s_listBehaviours.Clear();
            s_listCoroutines.Clear();
            s_listInvokes.Clear();
            s_listDestroys.Clear();
            s_iSuspend = 0;
            Time.Reset();
            Application.s_strPendingLevel = null;
            Application.s_opPending = null;
            Application.s_strLoadedLevel = "";
            Application.s_bQuit = false;
        }

        // 立即載入場景: 銷毀沒有 DontDestroyOnLoad 的物件, 再執行 RegisterScene 登記的建立函式
        public static void LoadFirstScene(string strSceneName)
        {
            // The current objects are destroyed before the build function is looked up, so an
            // unregistered scene name leaves an empty scene. Unity refuses to load a scene that is
            // not in the build, logs an error and keeps the current scene.
            foreach (GameObject go in s_listRoots.ToArray())
                if (!go.m_bDontDestroy) DestroyNow(go);
            Application.s_strLoadedLevel = strSceneName;
            Time.s_fLevelLoadTime = Time.s_fTime;
            Debug.Log("Scene '" + strSceneName + "' loaded at frame " + Time.frameCount);
            Action fnBuild;
            if (!Application.s_dicScenes.TryGetValue(strSceneName, out fnBuild))
            {
                Debug.LogWarning("Scene '" + strSceneName + "' has no build function (Application.RegisterScene); it loads empty");
                return;
            }
            try { fnBuild(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // 建立資源 (prefab) 的根物件: 不在場景中, 它和它底下的物件不跑生命週期 (Awake, Update ...),
        // GameObject.Find 找不到, 換場景不銷毀; Object.Instantiate 複製出的物件才在場景中。
        // 子物件: new GameObject(...) 後先 SetParent 到它底下, 再加元件。
        public static GameObject CreatePrefab(string strName)
        {
            GameObject go = new GameObject(strName);
            s_listRoots.Remove(go);
            go.m_bAsset = true;
            return go;
        }

        // ---- 生命週期 ----
        static bool Live(MonoBehaviour mb) { return !mb.m_bDestroyed && mb.m_bEnabled && mb.m_cGameObject.activeInHierarchy; }

        internal static void CallLife(MonoBehaviour mb, int iKind)
        {
            MethodInfo m = CoreLife.Get(mb, iKind);
            if (m == null) return;
            try
            {
                IEnumerator e = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null) as IEnumerator;
                // Any lifecycle method that returns an IEnumerator is run as a coroutine here,
                // Awake, OnEnable and Update included. Unity runs Start that way but not Awake or
                // OnEnable, and it reports an error for an Update written as a coroutine.
                if (e != null && !mb.m_bDestroyed) StartCoroutine(mb, e, null);
            }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_bAwoken)
            {
                mb.m_bAwoken = true;
                CallLife(mb, CoreLife.Awake);
            }
            if (Live(mb)) CallLife(mb, CoreLife.OnEnable);
        }

        internal static void Added(MonoBehaviour mb)
        {
            s_listBehaviours.Add(mb);
            if (s_iSuspend == 0 && mb.m_cGameObject.activeInHierarchy) Wake(mb);
        }

        // 物件在場景中的啟用狀態改變: 對它和它底下 activeSelf 的物件呼叫 Awake/OnEnable 或 OnDisable
        internal static void ActiveChanged(GameObject go, bool bActive)
        {
            if (s_iSuspend > 0) return;
            foreach (Component c in go.m_listComps.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_bDestroyed) continue;
                if (bActive) { if (go.activeInHierarchy) Wake(mb); }
                else
                {
                    if (mb.m_bAwoken && mb.m_bEnabled) CallLife(mb, CoreLife.OnDisable);
                    StopCoroutines(mb, null);
                }
            }
            foreach (Transform t in go.transform.m_listChildren.ToArray())
                if (t.m_cGameObject.m_bActiveSelf) ActiveChanged(t.m_cGameObject, bActive);
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object o, float fDelay)
        {
            if (fDelay <= 0f && o.m_bDestroyPending) return;
            o.m_bDestroyPending = true;
            s_listDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + fDelay));
        }

        static bool RunDestroys()
        {
            bool bAny = false;
            foreach (var kv in s_listDestroys.ToArray())
            {
                if (kv.Value > Time.time) continue;
                s_listDestroys.Remove(kv);
                DestroyNow(kv.Key);
                bAny = true;
            }
            return bAny;
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_bDestroyed) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                DestroyTree(go);
                Transform p = go.transform.m_cParent;
                if (p != null) p.m_listChildren.Remove(go.transform);
                else s_listRoots.Remove(go);
                go.transform.m_cParent = null;
            }
            else if (o is Transform) Debug.LogError("Destroying the Transform component is not allowed: " + o.name);
            else if (o is Component)
            {
                Component c = (Component)o;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) EndBehaviour(mb, mb.m_bEnabled && c.m_cGameObject.activeInHierarchy);
                c.m_bDestroyed = true;
                c.m_cGameObject.m_listComps.Remove(c);
            }
            else if (o is ScriptableObject)
            {
                ScriptableObject so = (ScriptableObject)o;
                so.m_bDestroyed = true;
                so.SendMessageToSelf("OnDisable");
                so.SendMessageToSelf("OnDestroy");
            }
            else o.m_bDestroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_listComps.ToArray())
                if (c is MonoBehaviour) EndBehaviour((MonoBehaviour)c, false);
            foreach (Transform t in go.transform.m_listChildren.ToArray()) DestroyTree(t.m_cGameObject);
            foreach (Component c in go.m_listComps) c.m_bDestroyed = true;
            go.m_bDestroyed = true;
        }

        static void EndBehaviour(MonoBehaviour mb, bool bDisable)
        {
            if (mb.m_bDestroyed) return;
            if (bDisable && mb.m_bAwoken) CallLife(mb, CoreLife.OnDisable);
            if (mb.m_bAwoken) CallLife(mb, CoreLife.OnDestroy);
            StopCoroutines(mb, null);
            CancelInvoke(mb, null);
        }

        // ---- 協程 ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string strMethod)
        {
            if (e == null) return null;
            if (!mb.m_cGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_cOwner = mb;
            co.m_strMethod = strMethod;
            co.m_eRoot = e;
            co.m_stack.Push(e);
            s_listCoroutines.Add(co);
            Advance(co);
            return co;
        }

        // 執行到下一個 yield; yield 出的 IEnumerator 當作子協程就地執行
        static void Advance(Coroutine co)
        {
            co.m_oWait = null;
            co.m_iFrame = Time.frameCount;
            while (!co.m_bDone)
            {
                IEnumerator e = co.m_stack.Peek();
                bool bMore;
                try { bMore = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.m_bDone = true; return; }
                if (co.m_bDone) return;
                if (!bMore)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) co.m_bDone = true;
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { co.m_stack.Push((IEnumerator)y); continue; }
                co.m_oWait = y;
                if (y is WaitForSeconds) co.m_fWaitUntil = Time.time + ((WaitForSeconds)y).m_fSeconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_oWait;
            if (w is WaitForSeconds) return Time.time >= co.m_fWaitUntil;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            if (w is Coroutine) return ((Coroutine)w).m_bDone;
            return true;
        }

        static void RunCoroutines(bool bEndOfFrame)
        {
            foreach (Coroutine co in s_listCoroutines.ToArray())
            {
                if (co.m_bDone) continue;
                if (co.m_cOwner.m_bDestroyed) { co.m_bDone = true; continue; }
                bool bReady;
                if (bEndOfFrame) bReady = co.m_oWait is WaitForEndOfFrame;
                else if (co.m_oWait is WaitForEndOfFrame || co.m_iFrame >= Time.frameCount) bReady = false;
                else
                {
                    try { bReady = Ready(co); }
                    catch (Exception ex) { Debug.LogException(ex); co.m_bDone = true; continue; }
                }
                if (bReady) Advance(co);
            }
            s_listCoroutines.RemoveAll(co => co.m_bDone);
        }

        // oKey: null (全部), Coroutine, IEnumerator 或方法名稱
        internal static void StopCoroutines(MonoBehaviour mb, object oKey)
        {
            foreach (Coroutine co in s_listCoroutines)
                if (co.m_cOwner == (object)mb && (oKey == null || oKey == (object)co || oKey == co.m_eRoot || (oKey is string && (string)oKey == co.m_strMethod)))
                    co.m_bDone = true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string strName, float fTime, float fRepeat)
        {
            CoreInvokeRec r = new CoreInvokeRec();
            r.cOwner = mb;
            r.strName = strName;
            r.fTime = Time.time + fTime;
            r.fRepeat = fRepeat;
            s_listInvokes.Add(r);
        }

        static void RunInvokes()
        {
            foreach (CoreInvokeRec r in s_listInvokes.ToArray())
            {
                if (r.bDone || r.cOwner.m_bDestroyed) { r.bDone = true; continue; }
                if (r.fTime > Time.time) continue;
                if (r.fRepeat > 0f) r.fTime += r.fRepeat;
                else r.bDone = true;
                try { CoreLife.CallByName(r.cOwner, r.strName, null, false); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
            s_listInvokes.RemoveAll(r => r.bDone);
        }

        internal static void CancelInvoke(MonoBehaviour mb, string strName)
        {
            foreach (CoreInvokeRec r in s_listInvokes)
                if (r.cOwner == (object)mb && (strName == null || r.strName == strName)) r.bDone = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string strName)
        {
            foreach (CoreInvokeRec r in s_listInvokes)
                if (!r.bDone && r.cOwner == (object)mb && (strName == null || r.strName == strName)) return true;
            return false;
        }
    }
}
