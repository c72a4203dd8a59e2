/*
 * Places a clickable name and guild label for another player in UI space at that player's
 * destination coordinates, with Y flipped. Start caches the UIPanel that LateUpdate needs.
 * SetMainPlayer must run before SetPos or a click, because both read the stored player. Each frame
 * the panel depth follows the label's vertical position.
 */
using System;
using UnityEngine;

/// <summary>
/// 玩家飄名煙管理
/// </summary>
public class CNoPlayerFightSmokeManage : MonoBehaviour
{
    
    private Game.Type.Role.CBasePlayer m_TagetPlayer;
    private UIPanel m_Panel;
    private UILabel m_Label_Name;
    private UILabel m_Label_Guild;

    void Start()
    {
        m_Panel = gameObject.GetComponent<UIPanel>();
    }
    void LateUpdate()
    {
        // The depth is the negated local Y. Since SetPos stores -DestY, this works out to DestY:
        // for example, DestY 120 gives local Y -120 and depth 120. The depth is assigned only when
        // it changes.
        int iTemp = -(int)transform.localPosition.y;
        if (m_Panel.depth != iTemp)
        {
            m_Panel.depth = iTemp;
        }
    }
    public void SetMainPlayer(Game.Type.Role.CBasePlayer player)
    {
        m_TagetPlayer = player;
        SetPos();
        
        Transform child = this.transform.FindChild("Label_Name");
        if (child != null)
        {
            m_Label_Name = child.gameObject.GetComponent<UILabel>();
            if (m_Label_Name != null)
                m_Label_Name.text = m_TagetPlayer.Name;
        }
        child = transform.FindChild("Lab_Guild");
        if (child != null)
        {
            m_Label_Guild = child.gameObject.GetComponent<UILabel>();
            if (m_Label_Guild != null)
                m_Label_Guild.text = m_TagetPlayer != null ? m_TagetPlayer.ArmyGroupName : String.Empty;
        }

        UIEventTrigger tempCS = gameObject.GetComponent<UIEventTrigger>();
        if (tempCS == null)
            tempCS = gameObject.AddComponent<UIEventTrigger>();
        // Clearing the list before Set leaves a single click handler after repeated calls. The
        // closure reads m_TagetPlayer when the click happens, so the most recently set player gets
        // the click.
        tempCS.onClick.Clear();
        EventDelegate.Set(tempCS.onClick, delegate()
        {
            m_TagetPlayer.OnClickPlayer();
        });
    }
    public void SetPos()
    {
        // DestY is negated because UI Y grows upward while the destination Y is used the other way
        // round.
        gameObject.transform.localPosition = new Vector3(m_TagetPlayer.DestX, m_TagetPlayer.DestY * -1);
    }
}
