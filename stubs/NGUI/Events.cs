// Replaces the NGUI user interface library (events: EventDelegate, UICamera, UIEventListener, UIEventTrigger):
// own code written from the callers in src/. There is no screen input: UICamera's static entry points
// (Click, Press, Hover, Select, DragAndDrop, Notify) deliver the events a touch would, for tests and the start.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A call to run on an event: a delegate, or a method of a MonoBehaviour by name with parameters.</summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>An argument: a fixed value, or a field/property of an object read when the call runs.</summary>
    [Serializable]
    public class Parameter
    {
        public object obj;
        public string field;
        object mValue;
        bool mHasValue;

        public Parameter() { }
        public Parameter(object obj, string field) { this.obj = obj; this.field = field; }

        public object value
        {
            get
            {
                if (mHasValue) return mValue;
                if (obj == null) return null;
                if (string.IsNullOrEmpty(this.field)) return obj;
                Type t = obj.GetType();
                const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
                PropertyInfo p = t.GetProperty(this.field, bf);
                if (p != null) return p.GetValue(obj, null);
                FieldInfo f = t.GetField(this.field, bf);
                if (f != null) return f.GetValue(obj);
                // No such member (e.g. a type name): the object itself.
                return obj;
            }
            set { mValue = value; mHasValue = true; }
        }
    }

    MonoBehaviour mTarget;
    string mMethodName;
    Parameter[] mParameters;
    [NonSerialized] Callback mCallback;
    public bool oneShot;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
        MethodInfo m = FindMethod();
        mParameters = new Parameter[m != null ? m.GetParameters().Length : 0];
        for (int i = 0; i < mParameters.Length; i++) mParameters[i] = new Parameter();
    }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }
    public Parameter[] parameters { get { return mParameters; } }
    public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

    MethodInfo FindMethod()
    {
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
        for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == mMethodName) return m;
        }
        return null;
    }

    /// <summary>Runs the call; false when there is nothing to call.</summary>
    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        MethodInfo m = FindMethod();
        if (m == null) return false;
        ParameterInfo[] pis = m.GetParameters();
        object[] args = new object[pis.Length];
        for (int i = 0; i < pis.Length; i++)
        {
            object v = (mParameters != null && i < mParameters.Length && mParameters[i] != null) ? mParameters[i].value : null;
            if (v == null && pis[i].ParameterType.IsValueType) v = Activator.CreateInstance(pis[i].ParameterType);
            args[i] = v;
        }
        m.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
        return true;
    }

    /// <summary>Runs every call of the list (a copy, so calls may change the list); drops the one-shot ones.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        EventDelegate[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            EventDelegate del = copy[i];
            if (del == null) continue;
            if (del.oneShot) list.Remove(del);
            del.Execute();
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null && list[i].mCallback == callback) return list[i];
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }
    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }
    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null && list[i].Equals(ev)) return;
        ev.oneShot = oneShot;
        list.Add(ev);
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        list.Clear();
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }
    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null && list[i].mCallback == callback) { list.RemoveAt(i); return true; }
        return false;
    }
    public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list != null && list.Remove(ev); }

    public override bool Equals(object obj)
    {
        EventDelegate d = obj as EventDelegate;
        if (d == null) return false;
        if (mCallback != null || d.mCallback != null) return mCallback == d.mCallback;
        return ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
    }
    public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }
    public override string ToString() { return mCallback != null ? mCallback.Method.Name : (mTarget != null ? mTarget.GetType().Name + "/" + mMethodName : "[delegate]"); }
}

/// <summary>The UI's input: the hovered and selected objects, the current touch, and the events sent to objects.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>State of one touch (or the mouse).</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public bool dragStarted;
    }

    public static Camera currentCamera;
    public static GameObject hoveredObject;
    public static GameObject selectedObject;
    public static Vector3 lastWorldPosition;
    public static Vector2 lastEventPosition;
    public static RaycastHit lastHit;
    public static int currentTouchID = -1;
    public static MouseOrTouch currentTouch;
    public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();

    /// <summary>The first event camera of the scene becomes currentCamera.</summary>
    void Awake()
    {
        if (currentCamera == null) currentCamera = GetComponent<Camera>();
    }

    void OnDestroy()
    {
        if (currentCamera != null && currentCamera == GetComponent<Camera>()) currentCamera = null;
    }

    /// <summary>Sends funcName(arg) to every component of the (active) object that has such a method.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        MonoBehaviour[] comps = go.GetComponents<MonoBehaviour>();
        for (int i = 0; i < comps.Length; i++)
        {
            MonoBehaviour mb = comps[i];
            if (mb == null) continue;
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = FindHandler(t, funcName, obj);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, ps.Length == 0 ? null : new object[] { obj }, null);
                break;
            }
        }
    }

    static MethodInfo FindHandler(Type t, string name, object arg)
    {
        MethodInfo found = null;
        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            if (m.Name != name) continue;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
            if (ps.Length == 0) found = m;
        }
        return found;
    }

    static MouseOrTouch Begin(GameObject go)
    {
        currentTouchID = -1;
        currentTouch = new MouseOrTouch();
        currentTouch.current = go;
        currentTouch.pos = lastEventPosition;
        return currentTouch;
    }

    /// <summary>Puts the pointer on a world position (what the touch hits there).</summary>
    public static void SetPosition(Vector3 worldPos)
    {
        lastWorldPosition = worldPos;
        lastHit.point = worldPos;
    }

    /// <summary>Moves the pointer over (or off) an object: OnHover(false) to the old, OnHover(true) to the new.</summary>
    public static void Hover(GameObject go)
    {
        if (hoveredObject == go) return;
        GameObject old = hoveredObject;
        hoveredObject = go;
        if (old != null) Notify(old, "OnHover", false);
        if (go != null) Notify(go, "OnHover", true);
    }

    /// <summary>Makes an object the selected one: OnSelect(false) to the old, OnSelect(true) to the new.</summary>
    public static void Select(GameObject go)
    {
        if (selectedObject == go) return;
        GameObject old = selectedObject;
        selectedObject = go;
        if (old != null) Notify(old, "OnSelect", false);
        if (go != null) Notify(go, "OnSelect", true);
    }

    /// <summary>Presses or releases the pointer on an object.</summary>
    public static void Press(GameObject go, bool pressed)
    {
        MouseOrTouch t = currentTouch != null && currentTouch.current == go ? currentTouch : Begin(go);
        hoveredObject = go;
        if (pressed)
        {
            t.pressed = go;
            if (!activeTouches.Contains(t)) activeTouches.Add(t);
            Select(go);
        }
        else
        {
            t.pressed = null;
            activeTouches.Remove(t);
        }
        Notify(go, "OnPress", pressed);
    }

    /// <summary>Whether a touch can reach the object: active, and its collider (if any) on.</summary>
    public static bool IsHittable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Collider col = go.GetComponent<Collider>();
        return col == null || col.enabled;
    }

    /// <summary>A click at a world position on an object (e.g. a point of the map).</summary>
    public static bool Click(GameObject go, Vector3 worldPos)
    {
        SetPosition(worldPos);
        return Click(go);
    }

    /// <summary>A whole click on an object: OnPress(true), OnPress(false), OnClick; false (nothing sent)
    /// when the object can't be hit.</summary>
    public static bool Click(GameObject go)
    {
        if (!IsHittable(go)) return false;
        Press(go, true);
        Press(go, false);
        Notify(go, "OnClick", null);
        currentTouch = null;
        return true;
    }

    /// <summary>Two clicks in a row: both clicks, then OnDoubleClick.</summary>
    public static bool DoubleClick(GameObject go)
    {
        if (!Click(go) || !Click(go)) return false;
        Notify(go, "OnDoubleClick", null);
        return true;
    }

    /// <summary>Drags an object by delta and drops it on target (may be null): OnPress, OnDragStart, OnDrag,
    /// OnDragOver/OnDragOut, OnPress(false), OnDrop to the target, OnDragEnd.</summary>
    public static bool DragAndDrop(GameObject go, Vector2 delta, GameObject target)
    {
        if (!IsHittable(go)) return false;
        Press(go, true);
        MouseOrTouch t = currentTouch;
        t.dragged = go;
        t.dragStarted = true;
        Notify(go, "OnDragStart", null);
        // A drag-drop item that clones itself hands the drag over to its clone.
        GameObject dragged = t.dragged != null ? t.dragged : go;
        if (!IsHittable(target)) target = null;     // what is under the pointer at the drop (the drag start may turn colliders on)
        t.delta = delta;
        t.totalDelta += delta;
        t.pos = lastEventPosition = lastEventPosition + delta;
        Notify(dragged, "OnDrag", delta);
        if (target != null)
        {
            hoveredObject = target;
            lastWorldPosition = target.transform.position;
            Notify(target, "OnDragOver", dragged);
        }
        else Notify(go, "OnDragOut", dragged);
        activeTouches.Remove(t);
        t.pressed = null;
        Notify(go, "OnPress", false);
        if (target != null) Notify(target, "OnDrop", dragged);
        Notify(dragged, "OnDragEnd", null);
        t.dragged = null;
        currentTouch = null;
        return true;
    }
}

/// <summary>Delegates called on an object's events; Get adds it to the object.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);

    public object parameter;
    public VoidDelegate onClick, onDoubleClick, onDragStart, onDragEnd;
    public BoolDelegate onHover, onPress, onSelect;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop, onDragOver, onDragOut;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        if (l == null) l = go.AddComponent<UIEventListener>();
        return l;
    }

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    void OnHover(bool b) { if (onHover != null) onHover(gameObject, b); }
    void OnPress(bool b) { if (onPress != null) onPress(gameObject, b); }
    void OnSelect(bool b) { if (onSelect != null) onSelect(gameObject, b); }
    void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
    void OnDrag(Vector2 d) { if (onDrag != null) onDrag(gameObject, d); }
    void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
    void OnDrop(GameObject g) { if (onDrop != null) onDrop(gameObject, g); }
    void OnDragOver(GameObject g) { if (onDragOver != null) onDragOver(gameObject, g); }
    void OnDragOut(GameObject g) { if (onDragOut != null) onDragOut(gameObject, g); }
}

/// <summary>Lists of calls run on an object's events.</summary>
public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onHoverOver = new List<EventDelegate>();
    public List<EventDelegate> onHoverOut = new List<EventDelegate>();
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onSelect = new List<EventDelegate>();
    public List<EventDelegate> onDeselect = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDoubleClick = new List<EventDelegate>();
    public List<EventDelegate> onDragStart = new List<EventDelegate>();
    public List<EventDelegate> onDragEnd = new List<EventDelegate>();
    public List<EventDelegate> onDragOver = new List<EventDelegate>();
    public List<EventDelegate> onDragOut = new List<EventDelegate>();
    public List<EventDelegate> onDrag = new List<EventDelegate>();

    void Run(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = null; }
    }

    void OnHover(bool isOver) { Run(isOver ? onHoverOver : onHoverOut); }
    void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }
    void OnSelect(bool selected) { Run(selected ? onSelect : onDeselect); }
    void OnClick() { Run(onClick); }
    void OnDoubleClick() { Run(onDoubleClick); }
    void OnDragStart() { Run(onDragStart); }
    void OnDragEnd() { Run(onDragEnd); }
    void OnDragOver(GameObject go) { Run(onDragOver); }
    void OnDragOut(GameObject go) { Run(onDragOut); }
    void OnDrag(Vector2 delta) { Run(onDrag); }
}
