/*
 * Holds one name-list row: its root transform and its name label.
 */
using UnityEngine;
using Game.Utility;

public class CPlayerRank
{
    // 初始设定
    public Transform m_Parent;
    public UILabel Label_PlayerName;
}
