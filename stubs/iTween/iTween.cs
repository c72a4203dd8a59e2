// Stand-in of the iTween animation plug-in (moving, scaling and shaking objects and tweening values over
// time, with callbacks by method name): own code written from the callers in src/. Each call adds one
// iTween component to the target; the engine stand-in's Update runs it and it removes itself at the end.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutCirc, spring }
    public enum LoopType { none, loop }

    enum E_Kind { Move, Scale, Value, Shake }

    E_Kind m_eKind;
    Hashtable m_htArgs;
    EaseType m_eEase = EaseType.linear;
    LoopType m_eLoop = LoopType.none;
    float m_fTime = 1f, m_fRun;
    bool m_bLocal, m_bIgnoreTimeScale, m_bBegun;
    Vector3[] m_aryPath;        // Move: 路徑點 (起點在前)
    Vector3 m_vFrom, m_vTo;     // Scale / Shake (m_vTo 為搖動幅度)
    object m_oFrom, m_oTo;      // Value: float, Vector2 或 Vector3

    // ---- 靜態入口 ----
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, args, E_Kind.Move);
        t.m_bLocal = Arg(args, "islocal", false);
        Vector3 vNow = t.m_bLocal ? target.transform.localPosition : target.transform.position;
        Vector3[] aryPath = Arg<Vector3[]>(args, "path", null);
        if (aryPath == null) aryPath = new Vector3[] { vNow, Arg(args, "position", vNow) };
        else if (Arg(args, "movetopath", true))
        {
            // 先從目前位置走到路徑起點
            Vector3[] ary = new Vector3[aryPath.Length + 1];
            ary[0] = vNow;
            Array.Copy(aryPath, 0, ary, 1, aryPath.Length);
            aryPath = ary;
        }
        t.m_aryPath = aryPath;
        t.SetTime(PathLength(aryPath));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, args, E_Kind.Scale);
        t.m_vFrom = target.transform.localScale;
        t.m_vTo = Arg(args, "scale", t.m_vFrom);
        t.SetTime(Vector3.Distance(t.m_vFrom, t.m_vTo));
    }

    // 立刻設成 scale, 再縮放回原本大小
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, args, E_Kind.Scale);
        t.m_vTo = target.transform.localScale;
        t.m_vFrom = Arg(args, "scale", t.m_vTo);
        target.transform.localScale = t.m_vFrom;
        t.SetTime(Vector3.Distance(t.m_vFrom, t.m_vTo));
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, args, E_Kind.Value);
        t.m_oFrom = args["from"];
        t.m_oTo = args["to"];
        float fDist = 0f;
        if (t.m_oFrom is float) fDist = Mathf.Abs((float)t.m_oTo - (float)t.m_oFrom);
        else if (t.m_oFrom is Vector2) fDist = ((Vector2)t.m_oTo - (Vector2)t.m_oFrom).magnitude;
        else if (t.m_oFrom is Vector3) fDist = Vector3.Distance((Vector3)t.m_oFrom, (Vector3)t.m_oTo);
        t.SetTime(fDist);
    }

    // 在原位附近隨機搖動, 幅度隨時間減小, 結束時回到原位
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Hashtable args = new Hashtable();
        args["time"] = time;
        iTween t = Launch(target, args, E_Kind.Shake);
        t.m_vFrom = target.transform.localPosition;
        t.m_vTo = amount;
        t.m_fTime = time;
    }

    // 折線路徑的總長
    public static float PathLength(Vector3[] path)
    {
        float f = 0f;
        for (int i = 1; i < path.Length; i++) f += Vector3.Distance(path[i - 1], path[i]);
        return f;
    }

    static iTween Launch(GameObject target, Hashtable args, E_Kind eKind)
    {
        // Adds a new component beside any tween already on the target, so two tweens of one kind
        // both run at once; iTween instead stops an older conflicting tween of the same kind on
        // that object.
        iTween t = target.AddComponent<iTween>();
        t.m_eKind = eKind;
        t.m_htArgs = args;
        // Defaults to linear and takes only an EaseType value here, so an ease given by name falls
        // back to linear; iTween defaults to easeOutExpo and also accepts the name.
        t.m_eEase = Arg(args, "easetype", EaseType.linear);
        t.m_eLoop = Arg(args, "looptype", LoopType.none);
        t.m_bIgnoreTimeScale = Arg(args, "ignoretimescale", false);
        // A "delay" argument is ignored here, so every tween starts at the next Update, whereas
        // iTween waits that many seconds first.
        t.m_fTime = Arg(args, "time", 1f);
        return t;
    }

    // 有 speed 時, 時間 = 距離 / speed
    void SetTime(float fDistance)
    {
        float fSpeed = Arg(m_htArgs, "speed", 0f);
        if (fSpeed > 0f) m_fTime = fDistance / fSpeed;
    }

    // 參數名不分大小寫
    static T Arg<T>(Hashtable args, string strKey, T tDefault)
    {
        foreach (DictionaryEntry e in args)
            if (string.Equals((string)e.Key, strKey, StringComparison.OrdinalIgnoreCase) && e.Value is T)
                return (T)e.Value;
        return tDefault;
    }

    void Update()
    {
        if (!m_bBegun)
        {
            m_bBegun = true;
            Callback("onstart", null, false);
        }
        float fDelta = Time.deltaTime;
        if (m_bIgnoreTimeScale && Time.timeScale > 0f) fDelta /= Time.timeScale;
        m_fRun += fDelta;
        float fT = m_fTime <= 0f ? 1f : Mathf.Clamp01(m_fRun / m_fTime);
        Apply(fT);
        if (fT < 1f) return;
        if (m_eLoop == LoopType.loop && m_fTime > 0f)
        {
            m_fRun = 0f;
            return;
        }
        Callback("oncomplete", null, false);
        Destroy(this);
    }

    void Apply(float fT)
    {
        float fE = Ease(fT);
        switch (m_eKind)
        {
            case E_Kind.Move:
                {
                    Vector3 v = PointOnPath(fE);
                    if (m_bLocal) transform.localPosition = v; else transform.position = v;
                    Callback("onupdate", null, false);
                    Callback("onmoveupdate", null, false);
                }
                break;
            case E_Kind.Scale:
                transform.localScale = m_vFrom + (m_vTo - m_vFrom) * fE;
                Callback("onupdate", null, false);
                break;
            case E_Kind.Value:
                {
                    object o = null;
                    if (m_oFrom is float) o = (float)m_oFrom + ((float)m_oTo - (float)m_oFrom) * fE;
                    else if (m_oFrom is Vector2) o = (Vector2)m_oFrom + ((Vector2)m_oTo - (Vector2)m_oFrom) * fE;
                    else if (m_oFrom is Vector3) o = (Vector3)m_oFrom + ((Vector3)m_oTo - (Vector3)m_oFrom) * fE;
                    Callback("onupdate", o, true);
                }
                break;
            case E_Kind.Shake:
                if (fT >= 1f) transform.localPosition = m_vFrom;
                else
                {
                    float f = 1f - fT;
                    transform.localPosition = m_vFrom + new Vector3(UnityEngine.Random.Range(-1f, 1f) * m_vTo.x,
                        UnityEngine.Random.Range(-1f, 1f) * m_vTo.y, UnityEngine.Random.Range(-1f, 1f) * m_vTo.z) * f;
                }
                break;
        }
    }

    // 依長度比例在折線上取點
    Vector3 PointOnPath(float fT)
    {
        if (m_aryPath.Length == 1) return m_aryPath[0];
        float fWant = PathLength(m_aryPath) * fT;
        for (int i = 1; i < m_aryPath.Length; i++)
        {
            float fSeg = Vector3.Distance(m_aryPath[i - 1], m_aryPath[i]);
            if (fWant <= fSeg && fSeg > 0f) return Vector3.Lerp(m_aryPath[i - 1], m_aryPath[i], fWant / fSeg);
            fWant -= fSeg;
        }
        return m_aryPath[m_aryPath.Length - 1];
    }

    float Ease(float t)
    {
        switch (m_eEase)
        {
            case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.spring: return 1f - Mathf.Cos(t * Mathf.PI * 2.5f) * (1f - t) * (1f - t);
            default: return t;
        }
    }

    // 參數所指名稱的方法: 呼叫目標物件上每個 MonoBehaviour 中有此方法者
    void Callback(string strKey, object oArg, bool bWithArg)
    {
        // Any "...target" argument is ignored and only the tweened object's own components are
        // called, unlike iTween, which sends the message to the object named by oncompletetarget
        // or onupdatetarget.
        string strMethod = Arg<string>(m_htArgs, strKey, null);
        if (string.IsNullOrEmpty(strMethod)) return;
        const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
        {
            if (mb == null || mb == this) continue;
            foreach (MethodInfo m in mb.GetType().GetMethods(F))
            {
                if (m.Name != strMethod) continue;
                ParameterInfo[] aryP = m.GetParameters();
                if (aryP.Length == 0) { m.Invoke(mb, null); break; }
                if (aryP.Length == 1 && bWithArg && oArg != null && aryP[0].ParameterType.IsInstanceOfType(oArg)) { m.Invoke(mb, new object[] { oArg }); break; }
            }
        }
    }
}
