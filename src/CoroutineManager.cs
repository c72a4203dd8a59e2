/*
 * Runs IEnumerators through a wrapper coroutine hosted on a lazily created, scene-persistent
 * singleton, adding timeouts, stop requests, completion callbacks and a per-frame time budget.
 * StartCoroutineEx wraps an enumerator in a CoroutineEx and starts InternalEnumerator, which each
 * frame either steps it through CoroutineEx.MoveNext or skips the frame. MoveNext steps nested
 * IEnumerators itself with a stack instead of handing them to Unity. Update and SetCostTimeLimit
 * supply the shared timing state that decides when coroutines are deferred. When a wrapper
 * finishes, it reports an outcome kind to the coroutine's own callback or default_notify, then
 * drops itself from _crouts.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using static WL;

public class CoroutineManager : MonoBehaviour
{
    const byte max_delay = 3;
    static CoroutineManager s_CroutMgr = null;
    List<CoroutineEx> _crouts = new List<CoroutineEx>();
    float _elapse;
    float _fpsgap;
    float _maxcost;
    bool _execadj = false;
    bool _overtime = false;
    public CoroutineResNotify default_notify;
    /// <summary>
    /// Created on first access as an unnamed GameObject kept across scene loads.
    /// </summary>
    public static CoroutineManager Singleton{
        get{
            if(s_CroutMgr == null){
                GameObject game = new GameObject();
                DontDestroyOnLoad(game);
                s_CroutMgr = game.AddComponent<CoroutineManager>();
            }
            return s_CroutMgr;
        }
    }
    public delegate void CoroutineResNotify(CoroutineEx crex, CrNotifyKind ntkind);
    public enum CrNotifyKind{
        nkNone,
        nkOk,
        nkTimeOut,
        nkBreak,
        nkError,
    }
    void DoDefaultNotify(CoroutineEx cex, CrNotifyKind kd)
    {
        try
        {
            default_notify(cex, kd);
        }
        catch (Exception e)
        {
            DebugLog.AddLog(e.ToString());
        }
    }
    void Start(){
        _elapse = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Marks the start of this frame's budget; coroutines resumed after yield null run after
    /// Update, so their cost is measured from here. _execadj turns on only when the previous frame
    /// took longer than the 1/fps gap from SetCostTimeLimit.
    /// </summary>
    void Update(){
        _elapse = Time.realtimeSinceStartup;
        _overtime = false;
        if(_fpsgap > 0 && Time.deltaTime > _fpsgap)
        {
            _execadj = true;
        }else
        {
            _execadj = false;
        }
    }
    IEnumerator InternalEnumerator(CoroutineEx cex){
        CrNotifyKind kd = CrNotifyKind.nkBreak;
        while(!cex._stoped){
            // The timeout is in scaled Time.time and is checked only when the wrapper resumes, so
            // it fires on the first resume after the deadline.
            if(cex._timeout > 0 && Time.time > cex._timeout)
            {
                kd = CrNotifyKind.nkTimeOut;
                break;
            }
            // if over limit and not delay, the time will beg to pause.
            // or not pause.
            bool needdelay = false;
            // Once any coroutine sees the frame budget spent, _overtime stays set for every later
            // coroutine this frame until Update clears it.
            if (_execadj && !_overtime 
                && Time.realtimeSinceStartup - _elapse > _maxcost)
            {
                _overtime = true;
            }
            if (_overtime)
            {
                // A coroutine with _delay 0 always skips. After one skip it skips again when a
                // random 0..3 exceeds _delay (2 in 4), and after two skips the chance is 1 in 4.
                // At 3 it resets and runs.
                if (cex._delay >= max_delay)
                {
                    cex._delay = 0;
                }
                else if (cex._delay == 0)
                {
                    needdelay = true;
                }
                else
                    needdelay = cex._delay < UnityEngine.Random.Range(0, max_delay + 1);
            }
            if (needdelay)
            {
                cex._delay++;
                yield return null;
            }
            else
            {
                CrExecRes res = cex.MoveNext();
                if(res.kind == CrExecKind.resContinue)
                {
                    yield return res.curr;
                }else
                {
                    if(res.kind == CrExecKind.resBreak)
                    {
                        kd = CrNotifyKind.nkOk;
                    }else
                    {
                        kd = CrNotifyKind.nkError;
                    }
                    break;
                }
            }
        }
        cex._ended = true;
        if(cex._notify != null)
        {
            cex.DoNotify(kd);
        }else if(default_notify != null)
        {
            DoDefaultNotify(cex, kd);
        }
        // Removal happens only here, after the callback, so IsExists and CoroutineCount still
        // include the coroutine while it is being notified.
        _crouts.Remove(cex);
    }
    #region static methods
    public static int CoroutineCount
    {
        get { return Singleton._crouts.Count; }
    }
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor){
        return StartCoroutineEx(enumtor, null, null, 0);
    }
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, float timeout){
        return StartCoroutineEx(enumtor, null, null, timeout);
    }
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify){
        return StartCoroutineEx(enumtor, notify, null, 0);
    }
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify, float timeout){
        return StartCoroutineEx(enumtor, notify, null, timeout);
    }
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify, object custom){
        return StartCoroutineEx(enumtor, notify, custom, 0);
    }
    public static CoroutineEx StartCoroutineEx(IEnumerator enumtor, CoroutineResNotify notify, object custom, float timeout){
        CoroutineEx cex = new CoroutineEx();
        cex._enmtor = enumtor;
        cex._custom = custom;
        cex._notify = notify;
        cex._starttime = Time.time;
        if(timeout > 0){
            cex._timeout = Time.time + timeout;
        }
        // Added before StartCoroutine because Unity runs the wrapper up to its first yield at
        // once, and a coroutine that finishes in that step removes itself from the list.
        Singleton._crouts.Add(cex);
        cex._crout = Singleton.StartCoroutine(Singleton.InternalEnumerator(cex));
        return cex;
    }
    #endregion
    #region
    public static bool IsExists(CoroutineEx cex)
    {
        int idx = Singleton._crouts.IndexOf(cex);
        return idx >= 0;
    }
    // 设置计算时间限制
    // fps: fps 帧率指定，按次帧率设置，如果累计帧时间查过设置的帧率。则后续协程放在下一帧执行
    // maxcost: 每帧最大允许占用时间，如果某协程某帧的运行时间查过该值，则后续协程放在下一帧执行
    public static void SetCostTimeLimit(int fps, float maxcost)
    {
        // A non-positive value for either argument turns budgeting off. Example: fps 30 gives
        // _fpsgap about 0.0333, so after a 0.05 s frame, coroutines resuming in the next frame may
        // be deferred once maxcost seconds have passed since Update.
        if(fps <= 0 || maxcost <= 0)
        {
            Singleton._fpsgap = 0;
            Singleton._maxcost = 0;
        }else
        {
            Singleton._fpsgap = 1f / fps;
            Singleton._maxcost = maxcost;
        }
    }
    // 停止所有扩展过的协程
    public static void StopAllCoroutineEx()
    {
        // Stop only sets a flag; each coroutine ends and leaves _crouts at its next resume, so the
        // list is not changed during this loop.
        foreach (CoroutineEx cex in Singleton._crouts)
        {
            cex.Stop();
        }
    }
    // 停止某些协程
    // 停止所有扩展过的， 并且拥有 custom 对象的协程
    public static void StopAllCustomCoroutineEx(object custom)
    {
        if(custom != null)
        {
            foreach(CoroutineEx cex in Singleton._crouts)
            {
                if (cex.CustomObj == custom)
                {
                    cex.Stop();
                }
            }
        }
    }
    #endregion
    internal enum CrExecKind{
        resBreak,
        resContinue,
        resError,
    }
    internal struct CrExecRes{
        internal object curr;
        internal CrExecKind kind;
    }
    public class CoroutineEx{
        internal Coroutine _crout;
        internal IEnumerator _enmtor;
        internal CoroutineResNotify _notify;
        internal object _custom;
        /// <summary>
        /// Holds the parents of the enumerator being stepped; _enmtor is the innermost one.
        /// </summary>
        internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal string _error;
        internal float _starttime;
        internal float _timeout;
        internal float _lastruntime;
        internal bool _stoped;
        internal bool _ended;
        internal byte _delay;
        public Coroutine coroutine{
            get{return _crout;}
        }
        public string error{
            get{return _error;}
        }
        public object CustomObj{
            get{ return _custom; }
        }

        public float ElapsedTime{
            get{
                if (_ended)
                    return 0;
                return Time.time - _starttime;
            }
        }
        public float PendingTime{
            get{
                if (_ended)
                    return 0;
                return Time.time - _lastruntime;
            }
        }
        public bool IsRunning{
            get{return !_ended;}
        }
        internal CrExecRes MoveNext(){
            CrExecRes res;
            res.kind = CrExecKind.resBreak;
            res.curr = null;
            _lastruntime = Time.time;
            if(_enmtor == null && _stack.Count > 0){
                _enmtor = _stack.Pop();
            }
            if(_enmtor != null)
            {
                bool ended = false;
                try{
                    ended = _enmtor.MoveNext();
                }catch(Exception e){
                    res.kind = CrExecKind.resError;
                    _error = e.Message;
                }
                if(ended){
                    res.kind = CrExecKind.resContinue;
                    object obj = _enmtor.Current;
                    if (obj is YieldInstruction ||
                        obj is WWW)
                    {
                        res.curr = obj;
                    }else if(obj is IEnumerator)
                    {
                        // A yielded IEnumerator is stepped here instead of by Unity. The parent is
                        // pushed and the child starts on the next frame, because res.curr stays
                        // null and the wrapper yields null. Each move into or out of a nested
                        // enumerator therefore costs one frame.
                        _stack.Push(_enmtor);
                        _enmtor = (IEnumerator)obj;
                    }else
                    {
                        res.curr = obj;
                    }
                }else{
                    _enmtor = null;
                    // An exception ends the whole chain with resError even if parents remain on
                    // the stack; otherwise a finished child returns resContinue so the parent is
                    // popped on the next step.
                    if(res.kind != CrExecKind.resError && _stack.Count > 0)
                    {
                        res.kind = CrExecKind.resContinue;
                    }
                }
            }
            return res;
        }
        internal void DoNotify(CrNotifyKind kd)
        {
            try
            {
                _notify(this, kd);
            }catch(Exception e){
                DebugLog.AddLog(e.ToString());
            }
        }
        public void Stop(){
            // Ignored once ended; otherwise the wrapper sees the flag at its next resume and
            // reports nkBreak.
            if (_ended) return;
            _stoped = true;
        }
    }
}
