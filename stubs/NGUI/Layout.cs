// Replaces the NGUI user interface library (layout and dragging: UIGrid, UIScrollView, SpringPanel, UIDragObject,
// UIDragDropItem, ExampleDragDropItem): own code written from the callers in src/.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays its active children out in cells, in rows (Horizontal) or columns (Vertical).</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    // 如 NGUI: 排列後停用自己; 再啟用 (enabled = true) 或 repositionNow 即在下一幀重新排列
    public bool repositionNow { get { return enabled; } set { if (value) enabled = true; } }

    void Start() { Reposition(); enabled = false; }

    void Update()
    {
        Reposition();
        enabled = false;
    }

    public List<Transform> GetChildList()
    {
        Transform t = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
        }
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        return list;
    }

    public void Reposition()
    {
        List<Transform> list = GetChildList();
        int x = 0, y = 0;
        for (int i = 0; i < list.Count; i++)
        {
            Transform t = list[i];
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

/// <summary>Content moved inside a clipped panel; keeps its start position to reset to.</summary>
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public UIScrollBar horizontalScrollBar;
    public UIScrollBar verticalScrollBar;
    bool mStarted;
    Vector3 mStartPos;
    Vector2 mStartClip;

    UIPanel panel { get { return GetComponent<UIPanel>(); } }

    void Remember()
    {
        if (mStarted) return;
        mStarted = true;
        mStartPos = transform.localPosition;
        if (panel != null) mStartClip = panel.clipOffset;
    }

    void Awake() { Remember(); }

    /// <summary>Moves the content (and the clip region the other way).</summary>
    public void MoveRelative(Vector3 relative)
    {
        Remember();
        transform.localPosition = transform.localPosition + relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
    }

    /// <summary>Back to the start position, the scroll bars at the start.</summary>
    public void ResetPosition()
    {
        Remember();
        transform.localPosition = mStartPos;
        if (panel != null) panel.clipOffset = mStartClip;
        if (horizontalScrollBar != null) horizontalScrollBar.value = 0f;
        if (verticalScrollBar != null) verticalScrollBar.value = 0f;
    }

    /// <summary>Keeps the content from being moved before its start along the scroll direction; true if moved.</summary>
    public bool RestrictWithinBounds(bool instant)
    {
        Remember();
        Vector3 pos = transform.localPosition;
        Vector3 d = Vector3.zero;
        if (movement != Movement.Vertical && pos.x > mStartPos.x) d.x = mStartPos.x - pos.x;
        if (movement != Movement.Horizontal && pos.y < mStartPos.y) d.y = mStartPos.y - pos.y;
        if (d.x == 0f && d.y == 0f) return false;
        if (instant) MoveRelative(d);
        else SpringPanel.Begin(gameObject, pos + d, 13f);
        return true;
    }
}

/// <summary>Moves a panel's content towards a target position, keeping the clip region in place.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    void Update()
    {
        Vector3 before = transform.localPosition;
        float f = Mathf.Clamp01(strength * Time.deltaTime);
        Vector3 after = Vector3.Lerp(before, target, f);
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        transform.localPosition = after;
        UIPanel p = GetComponent<UIPanel>();
        if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - (after.x - before.x), p.clipOffset.y - (after.y - before.y));
        if (done)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

/// <summary>Moves a target by the drag delta scaled per axis by dragMovement.</summary>
public class UIDragObject : MonoBehaviour
{
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public Transform target;
    public Vector3 dragMovement = Vector3.one;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;

    void OnDrag(Vector2 delta)
    {
        if (!enabled) return;
        Transform t = target != null ? target : transform;
        t.localPosition = t.localPosition + new Vector3(delta.x * dragMovement.x, delta.y * dragMovement.y, 0f);
    }
}

/// <summary>An item picked up by a drag (or a clone of it) and released on the surface under the pointer.</summary>
public class UIDragDropItem : MonoBehaviour
{
    public bool cloneOnDrag;
    public bool interactable = true;
    protected bool mDragging;
    protected Transform mParent;
    protected Vector3 mStartPos;

    protected virtual void OnDragStart()
    {
        if (!interactable || !enabled) return;
        if (cloneOnDrag)
        {
            GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
            clone.transform.localPosition = transform.localPosition;
            UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
            item.enabled = true;        // the clone keeps cloneOnDrag: it is destroyed on release
            item.StartDragging();
            if (UICamera.currentTouch != null) UICamera.currentTouch.dragged = clone;
            return;
        }
        StartDragging();
    }

    public virtual void StartDragging()
    {
        if (mDragging) return;
        mDragging = true;
        mParent = transform.parent;
        mStartPos = transform.localPosition;
        OnDragDropStart();
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (!mDragging || !interactable || !enabled) return;
        OnDragDropMove(delta);
    }

    protected virtual void OnDragEnd()
    {
        if (!mDragging || !interactable || !enabled) return;
        mDragging = false;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void OnDragDropStart() { }

    protected virtual void OnDragDropMove(Vector2 delta)
    {
        transform.localPosition = transform.localPosition + new Vector3(delta.x, delta.y, 0f);
    }

    /// <summary>Released: a clone is destroyed; the item stays where it was dropped.</summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (cloneOnDrag) { NGUITools.Destroy(gameObject); return; }
        OnDragDropEnd();
    }

    protected virtual void OnDragDropEnd() { mDragging = false; }
}

/// <summary>A drag-drop item that puts its prefab on the surface it is released over.</summary>
public class ExampleDragDropItem : UIDragDropItem
{
    public GameObject prefab;

    protected override void OnDragDropRelease(GameObject surface)
    {
        if (surface != null && prefab != null && !cloneOnDrag)
        {
            GameObject child = NGUITools.AddChild(surface, prefab);
            child.transform.position = transform.position;
        }
        base.OnDragDropRelease(surface);
    }
}
