/*
 * Turns press-and-drag input into an axis no longer than 1 and broadcasts movement through static
 * events. OnPress sets holding and clears the drag; OnDrag accumulates deltas into the axis and
 * raises MoveStart once, when the axis first becomes nonzero. Update then raises Holding each
 * frame while pressed and moving. A release goes through StopMove, which zeroes the axis and
 * raises MoveEnd only if a move had started. Instance creates a persistent object when none
 * exists.
 */
using System;
using UnityEngine;

/// <summary>
/// 虛擬搖桿: 按住(IsHolding)並拖曳時依拖曳方向算出 -1..1 的 JoystickAxis,
/// 開始移動、按住移動中、放開時發出事件(CMap 據此移動角色).
/// </summary>
public class Joystick : MonoBehaviour
{
    public delegate void JoystickHandler(Joystick joystick);

    public static event JoystickHandler On_JoystickMoveStart;
    public static event JoystickHandler On_JoystickHolding;
    public static event JoystickHandler On_JoystickMoveEnd;

    private const string C_DefaultName = "NguiJoystick";
    private static Joystick m_Instance = null;

    public string JoystickName = C_DefaultName;
    public float Radius = 100f;                 // 拖曳到此距離(像素)時軸值為 1
    public Vector2 JoystickAxis = Vector2.zero;
    private bool m_bHolding = false;
    private bool m_bMoving = false;
    private Vector2 m_v2Drag = Vector2.zero;

    public static Joystick Instance
    {
        get
        {
            // No object is created once WL.GameClosed is set or outside play mode, so callers can
            // get null then.
            if (m_Instance == null && !WL.GameClosed && Application.isPlaying)
            {
                GameObject oJoy = new GameObject(C_DefaultName);
                GameObject.DontDestroyOnLoad(oJoy);
                m_Instance = oJoy.AddComponent<Joystick>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// 按住中; 放開時結束移動並歸零
    /// </summary>
    public bool IsHolding
    {
        get { return m_bHolding; }
        set
        {
            m_bHolding = value;
            if (!value) StopMove();
        }
    }

    void Awake()
    {
        // Any Joystick that wakes becomes the instance and replaces an earlier one.
        m_Instance = this;
    }

    void OnDestroy()
    {
        if (m_Instance == this) m_Instance = null;
    }

    void OnPress(bool bPressed)
    {
        IsHolding = bPressed;
        m_v2Drag = Vector2.zero;
    }

    void OnDrag(Vector2 v2Delta)
    {
        if (!m_bHolding) return;
        m_v2Drag = new Vector2(m_v2Drag.x + v2Delta.x, m_v2Drag.y + v2Delta.y);
        float fLen = Mathf.Sqrt(m_v2Drag.x * m_v2Drag.x + m_v2Drag.y * m_v2Drag.y);
        // Caps the axis length at 1: with Radius 100, a drag of (60,80) has length 100 and gives
        // (0.6,0.8); a drag of (120,160) has length 200, scale min(200,100)/(200*100) = 0.005, and
        // gives the same axis.
        float fScale = (Radius <= 0f || fLen <= 0f) ? 0f : Mathf.Min(fLen, Radius) / (fLen * Radius);
        JoystickAxis = new Vector2(m_v2Drag.x * fScale, m_v2Drag.y * fScale);
        if (!m_bMoving && (JoystickAxis.x != 0f || JoystickAxis.y != 0f))
        {
            m_bMoving = true;
            if (On_JoystickMoveStart != null) On_JoystickMoveStart(this);
        }
    }

    void Update()
    {
        if (m_bHolding && m_bMoving && On_JoystickHolding != null)
            On_JoystickHolding(this);
    }

    private void StopMove()
    {
        JoystickAxis = Vector2.zero;
        m_v2Drag = Vector2.zero;
        if (!m_bMoving) return;
        m_bMoving = false;
        if (On_JoystickMoveEnd != null) On_JoystickMoveEnd(this);
    }
}
