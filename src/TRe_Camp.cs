/*
 * Component carried by each tent clone. It stores the owner, tent item and style copied from the
 * record, holds the sprite and two labels, and handles clicks. SendClickCamp returns while the
 * player is fishing, auto-gathering or has byTraOrgIdx set; otherwise it enters one's own tent
 * directly and asks for confirmation for others' tents. SendEnterCamp then refuses while the
 * player has a stall and sends message 65 with the owner ID. The panel depth follows the tent's
 * height, so tents lower on screen draw over higher ones.
 */
using UnityEngine;
using Game.Logic;
using Game.Type;
using Game.Type.Role;
using Game.Connect;
using Game.Utility;
using static Game.Logic.UIHandle;

public class TRe_Camp : MonoBehaviour
{
    //帐篷主人ID
    public int MasterID = 0;
    //帐篷物品模板ID
    public int ID = 0;
    //帐篷位置XY
    public int MapX = 0;
    public int MapY = 0;
    //帐篷种类
    public byte CampKind = 0;
    public byte CampMake = 0;
    //帐篷图片
    public UISprite Pic;
    //名字
    public UILabel uiLabel;
    //门牌
    public UILabel uiUponLabel;

    /// <summary>
    /// Added in Start when missing, because Update writes its depth every frame.
    /// </summary>
    UIPanel m_Panel;

    void Start()
    {
        m_Panel = this.GetComponent<UIPanel>();
        if (m_Panel == null)
        {
            m_Panel = this.gameObject.AddComponent<UIPanel>();
        }
    }

    void OnDestroy()
    {
        m_Panel = null;
        Pic = null;
        uiLabel = null;
        uiUponLabel = null;
    }

    void Update()
    {
        // Depth is minus the local y: a tent at y -40 gets depth 40 and draws above a tent at y
        // -10 with depth 10.
        m_Panel.depth = -(int)transform.localPosition.y;
    }

    //给帐篷图片增加点击用碰撞体
    public void SetBoxCollider()
    {
        BoxCollider i_BCollider = Pic.gameObject.AddComponent<BoxCollider>();

        //要修改图片pivot属性设置为"Bottom"
        Pic.pivot = UIWidget.Pivot.Bottom;
        //修正帐篷图片位置
        Pic.transform.localPosition = new Vector3(0f, 0f);
        Pic.MakePixelPerfect();
        Pic.ResizeCollider();

        UISpriteData iSpriteInfo = Pic.GetAtlasSprite();
        if (iSpriteInfo != null)
        {
            // When atlas data exists, the collider takes the sprite's full atlas size, replacing
            // the size ResizeCollider set.
            i_BCollider.size = new Vector3(iSpriteInfo.width, iSpriteInfo.height, 0);
        }
    }

    //发送点击帐篷
    public void SendClickCamp()
    {
        if (WL.InGamePlayer.isDoFishing)
            return;

        if (WL.InGamePlayer.isAutoGather)
            return;

        if (WL.InGamePlayer.byTraOrgIdx != 0)
            return; //传送员必须无任何产地才可以进入帐篷

        CBasePlayer i_Master = WL.GameManager.HumManage.FindPlayer(MasterID);
        if (i_Master != null)
        {
            if (i_Master.ID == WL.InGamePlayer.ID)
            {
                SendEnterCamp();
            }
            else
            {
                WarningMsgForm.showMsg(SendEnterCamp, DoNotThing, string.Format("是否确定进入[F9F900]{0:S}[FFFFFF]的帐篷？", i_Master.Name));
            }
        }
    }


    //发送进入帐篷
    void SendEnterCamp()
    {
        Cplayer a_Player = WL.InGamePlayer;
        if (a_Player != null)
        {
            if (a_Player.isVender ||
                a_Player.isStallPet ||
                a_Player.isStallUtensil)
            {
                AC_shortMsgForm.showMsg("摆摊中，无法使用帐篷", 1f);
                return;
            }
        }

        if (WL.GameManager.ShelfManager != null)
        {
            WL.GameManager.ShelfManager.Clear();
        }

        // Sends message 65, subtype 1, with the owner ID as the payload.
        WL.GameManager.FConnect.SedMessage(65, 1, CBaseConnect.IntToChar(MasterID));
    }

    void DoNotThing()
    {
    }

    //调整角色在帐篷中的名字标签和门牌标签的高度位置
    public void AdjRoleNamePos()
    {
        if (null == uiLabel)
            return;
        if (null == uiUponLabel)
            return;
        if (null == Pic)
        {
            return;
        }
        float i_YAdjValue = 0;
        UISpriteData iSpriteInfo = Pic.GetAtlasSprite();

        if (null == iSpriteInfo)
            return;

        // The labels sit above the sprite by its atlas height, scaled like the sprite under
        // minimap flag 2. For example, height 200 with font size 20 gives 200 * 0.3 + 10 = 70 for
        // the name and 90 for the doorplate.
        i_YAdjValue = iSpriteInfo.height;
        //迷你地图UI化
        if (Flags.Systems.GetSwitchFlagStatus((int)EFlags.MiniMapStatus) == 2)
        {
            i_YAdjValue *= 0.3f;
        }
        i_YAdjValue += uiLabel.fontSize / 2f;

        // Nothing moves when the name label is already at that height.
        if (i_YAdjValue == uiLabel.transform.localPosition.y)
        {
            return;
        }

        uiLabel.transform.localPosition = new Vector3(uiLabel.transform.localPosition.x,
            i_YAdjValue,
            uiLabel.transform.localPosition.z);

        uiUponLabel.transform.localPosition = new Vector3(uiUponLabel.transform.localPosition.x,
         i_YAdjValue + uiUponLabel.fontSize,
         uiUponLabel.transform.localPosition.z);
    }

    //设置自己帐篷文字的高度位置
    public void SelfCampWordsPosSet()
    {
        // Only the doorplate moves, placed one font size above wherever the name label currently
        // is.
        uiUponLabel.transform.localPosition = new Vector3(uiUponLabel.transform.localPosition.x,
            uiLabel.transform.localPosition.y + uiUponLabel.fontSize,
            uiUponLabel.transform.localPosition.z);
    }
}
