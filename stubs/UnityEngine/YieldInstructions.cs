// Stand-in of the Unity engine (yield instructions for coroutines): written for this project's headless build,
// not the engine itself. Engine's coroutine runner reads them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // 等待直到 keepWaiting 為 false
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_fSeconds;
        public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // 非同步工作 (載入場景); isDone 為 true 時等待它的協程繼續
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_bDone;
        internal float m_fProgress;
        public bool isDone { get { return m_bDone; } }
        public float progress { get { return m_fProgress; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_cOwner;
        internal string m_strMethod;
        internal IEnumerator m_eRoot;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_oWait;
        internal float m_fWaitUntil;
        internal int m_iFrame;
        internal bool m_bDone;
    }
}
