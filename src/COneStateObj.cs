/*
 * Groups the parent transform, state and flag sprites, name labels and castle toggle of one state
 * entry.
 */
using UnityEngine;

public class COneStateObj
{
    public Transform m_ParentObj = null;
    public UISprite m_StatePic = null;
    public UISprite m_FlagPic = null;
    public UILabel m_StateName = null;
    public UILabel m_OwnOrgName = null;

    public UIToggle m_Castle_Tog = null;
}
