/*
 * Plays the level-up popup: when the form becomes visible, it places and scales its panel,
 * restarts the tweens on the IconLevelUP child and plays a sound effect. OnCreateDo must have
 * cached those tweens first. Callers set ShowPos and ShowSize, the latter through SetSize, before
 * showing.
 */
using UnityEngine;

public class CLevelUPAniManager : CBaseForm
{
    private const string C_LevelUPSEB = "wav0153";
    private UISprite m_Icon_LevelUP;
    private TweenPosition m_TweenPos;
    private TweenAlpha m_TweenAlpha;

    public Vector3 ShowPos = Vector3.zero;
    public Vector3 ShowSize = Vector3.zero;

    public override string MyObjName
    {
        get {
            return "Panel_LevelUP";
        }
    }

    public override void OnCreateDo()
    {
        if (FShowObj == null)
            return;
        Transform oMyLvUp = FShowObj.transform.FindChild("IconLevelUP");
        if (oMyLvUp != null)
        {
            m_Icon_LevelUP = oMyLvUp.gameObject.GetComponent<UISprite>();
            m_TweenPos = oMyLvUp.gameObject.GetComponent<TweenPosition>();
            m_TweenAlpha = oMyLvUp.gameObject.GetComponent<TweenAlpha>();
        }
    }

    public override void OnShowStateChange()
    {
        if (FShowObj == null)
            return;

        if (Visible)
        {
            FShowObj.transform.localPosition = ShowPos;
            // Any size other than exactly 1, including the default zero, moves the popup onto the
            // fight NPC's world position when one is shown, replacing ShowPos.
            if (ShowSize.x != 1f && WL.InGamePlayer.GoFightNpc != null && WL.InGamePlayer.GoFightNpc.CurrentShowObj != null) //藉以改變初始位置
            {
                FShowObj.transform.position = WL.InGamePlayer.GoFightNpc.CurrentShowObj.transform.position;
            }
            FShowObj.transform.localScale = ShowSize;
            if (m_TweenPos != null)
            {
                // Resetting first lets the animation replay from its start on every show, not only
                // the first.
                m_TweenPos.ResetToBeginning();
                m_TweenPos.PlayForward();
            }
            if (m_TweenAlpha != null)
            {
                m_TweenAlpha.ResetToBeginning();
                m_TweenAlpha.PlayForward();
            }
            WL.PlaySEB(C_LevelUPSEB);
        }
    }

    void Start()
    {
      
    }

    void Update()
    {

    }

    public void SetSize(float fSize)
    {
        // The two-argument constructor leaves z at 0, so SetSize(0.5f) gives a scale of (0.5, 0.5,
        // 0).
        this.ShowSize = new Vector3(fSize, fSize);
    }
}
