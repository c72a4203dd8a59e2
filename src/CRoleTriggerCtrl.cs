/*
 * Keeps a trigger BoxCollider on a UI object centred and sized to a set of NGUI sprites, and
 * brightens those sprites while the pointer hovers over it. Sprites join a list whose first entry
 * becomes the main sprite. The collider is created lazily from the main sprite's atlas data and
 * centred from its padding. When enabled, Update resizes it to the largest scaled sprite, caching
 * the size by main-sprite name. Start hooks the hover handlers to the required UIEventTrigger, and
 * OnDestroy removes both the collider and the trigger.
 */
using Game.Type.Role;
using Game.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 根节点图集层级的UI子件添加一个标准BoxCollider碰撞器的UI事件触发器。
/// 【使用方式】
///     一、菜单按钮：“Game/UI/根节点图集层级UI子件添加UnityEngine事件触发器”
///     二、需要控制UI事件触发器的事件时，可使用GetComponent<UIEventTrigger>()获取到它的实例。
///     三、UI图集UISprite类有一些方法的Action事件放在此类中。
///     四、标准做法是关闭并卸载UIRoot下的所有UI，需要用到它时单独再加载并打开.
/// </summary>
[RequireComponent(typeof(UIEventTrigger))]
public class CRoleTriggerCtrl : MonoBehaviour
{
    /// <summary>
    /// Sentinel for FLastGetSpriteName: while it holds this value, UpdateColliderSize returns at
    /// once, so per-frame sizing stays off unless Start replaces it.
    /// </summary>
    private const string C_NoUpdate = "No need Update collider size";
    /// <summary>
    /// 自身的碰撞器
    /// </summary>
    private BoxCollider m_cCollider = null;

    /// <summary>
    /// Returns null without caching when there is no main sprite or atlas, so a later call retries.
    /// Otherwise it reuses an existing BoxCollider or adds a new trigger collider and centres it
    /// once.
    /// </summary>
    private BoxCollider FCollider
    {
        get
        {
            if (!m_cCollider)
            {
                /*2015.11.5@空的图集也引起Bug*/
                if (!m_cMainSprite || !m_cMainSprite.atlas)
                    return null;
                m_cCollider = this.gameObject.GetComponent<BoxCollider>();
                // The FDestroied check stops OnDestroy, which reads this property, from adding a
                // fresh collider while the object is being torn down.
                if (!m_cCollider && !FDestroied)
                {
                    m_cCollider = this.gameObject.AddComponent<BoxCollider>();
                    m_cCollider.isTrigger = true;//设成碰撞器，以使UIEventTrigger获取到碰撞体
                    DoCalcColliderCenter();
                }
            }
            return m_cCollider;
        }
    }

    /// <summary>
    /// 计算出Collider碰撞体的坐标
    /// </summary>
    public void DoCalcColliderCenter(bool bForceUpdate = false)
    {
        if (!(bool)m_cMainSprite || !(bool)m_cMainSprite.atlas)
            return;
        if (!(bool)m_cCollider)
            return;
        // A zero center is taken to mean "not yet computed", so the center is set only once unless
        // bForceUpdate is passed.
        if (m_cCollider.center == Vector3.zero || bForceUpdate)//没复制过才计算
        {
            var cDat = m_cMainSprite.GetAtlasSprite();
            if (cDat != null)
            {
                // Example: paddingLeft 4, paddingRight 2 and scale.x 2 give an X offset of
                // (4-2)/2*2 = 2.
                Vector3 cScale = m_cMainSprite.transform.localScale;
                //l + w / 2 - (l + w + r) / 2
                float fTarOffsetX = (cDat.paddingLeft - cDat.paddingRight) / 2f * cScale.x;
                float pivotSetY = cDat.height / 2f + cDat.paddingBottom;//图片的中心偏移
                // Example: height 20 and paddingBottom 3 give pivotSetY 13; with scale.y 1 and
                // localPosition.y 5 the Y center is 18.
                float fTarOffsetY = pivotSetY * cScale.y + m_cMainSprite.transform.localPosition.y;
                m_cCollider.center = new Vector2(fTarOffsetX, fTarOffsetY);
            }
        }
    }

    public UISprite m_cMainSprite = null;
    /// <summary>
    /// 所有绑定的Sprite,第一个为主锚点,会跟随其UI尺寸而变化
    /// </summary>
    public UISprite MainSprite
    {
        set
        {
            // Swapping the main sprite removes the old one from the list. The new one is appended
            // and becomes first only if the list is now empty.
            if (m_cMainSprite != value)
            {
                if (m_cMainSprite != null)
                {
                    DelSpriteFromList(m_cMainSprite);
                }
                m_cMainSprite = value;
            }
            if ((bool)m_cMainSprite)
            {
                AddSpriteToList(m_cMainSprite);
            }
        }
        get
        {
            return m_cMainSprite;
        }
    }

    /// <summary>
    /// 获取当前图集的UITrigger对象
    /// </summary>
    private UIEventTrigger m_cTrigger = null;
    private UIEventTrigger FEveTrigger
    {
        get
        {
            if (!m_cTrigger)
            {
                m_cTrigger = this.gameObject.GetComponent<UIEventTrigger>();
            }
            return m_cTrigger;
        }
    }

    /// <summary>
    /// 将某Sprite从列表中删除
    /// </summary>
    /// <param name="cDel"></param>
    private void DelSpriteFromList(UISprite cDel)
    {
        if (FAllSpritesList.Contains(cDel))
        {
            FAllSpritesList.Remove(cDel);
        }
        // Any change to the list invalidates every cached size, since each entry depends on all
        // listed sprites.
        FNameSizeMap.Clear();
    }
    private static Shader m_tBrightShader = null;
    private static Shader FBrightShader
    {
        get
        {
            if (!m_tBrightShader)
                m_tBrightShader = Shader.Find("Unlit/Transparent Colored (Bright)");
            return m_tBrightShader;
        }
    }
    private void DoChangeUsedShader(UISprite cSp)
    {
        if (!FBrightShader)
            return;
        if (!cSp.atlas)
            return;
        if (!cSp.atlas.spriteMaterial)
            return;
        if (cSp.atlas.spriteMaterial.shader.name == "nlit/Transparent Colored ChangeHSV2")
            return;
    }

    /// <summary>
    /// 将Sprite添加进列表,以便UI更新尺寸时,重新计算出拥有Collider碰撞器设置的尺寸,
    /// 不重要不用也可不处理它,这样碰撞器始终用Mainsprite锚点
    /// </summary>
    /// <param name="cAdd"></param>
    public void AddSpriteToList(UISprite cAdd)
    {
        if (!FAllSpritesList.Contains(cAdd))
        {
            // The first sprite added becomes the main sprite, which the collider center and the
            // size cache key follow.
            if (FAllSpritesList.Count <= 0)
                m_cMainSprite = cAdd;
            FAllSpritesList.Add(cAdd);
            DoChangeUsedShader(cAdd);
        }
        FNameSizeMap.Clear();
    }
    public void OnChangeSpriteAtlasDo(UISprite cTar)
    {
        if (!FAllSpritesList.Contains(cTar))
            return;
        if (cTar == MainSprite && FCollider)
            DoCalcColliderCenter();
        DoChangeUsedShader(cTar);
        FNameSizeMap.Clear();
    }
    //尺寸有变化需要更新Collider碰撞范围时将其设为非空
    private bool UpdateColliderSize()
    {
        // Sizing only runs once Start has replaced the sentinel name.
        if (string.Equals(FLastGetSpriteName,C_NoUpdate))
            return false;

        if (FAllSpritesList.Count <= 0)
            return false;
        // Nothing is recomputed while the main sprite's name matches the last one sized.
        if (string.Equals(MainSprite.spriteName, FLastGetSpriteName))
            return false;
        if (!FCollider)
            return false;
        // A cached size for this sprite name is reused instead of rescanning the list.
        if (FNameSizeMap.ContainsKey(MainSprite.spriteName))
        {
            FLastGetSpriteName = MainSprite.spriteName;
            m_cCollider.size = FNameSizeMap[FLastGetSpriteName];
            return true;
        }
        Vector3 cScale = Vector3.zero;
        Vector2 cAdd = Vector2.zero;
        int iTot = FAllSpritesList.Count;
        // Takes the largest scaled width and height separately over all sprites. Example: 30x20 at
        // scale 1 and 10x40 at scale 2 give (30, 80).
        for (int j = 0; j < iTot; ++j)
        {
            cScale = FAllSpritesList[j].transform.localScale;
            var cDat = FAllSpritesList[j].GetAtlasSprite();
            if (cDat != null)
            {
                cAdd.x = Mathf.Max(cAdd.x, cDat.width * cScale.x);
                cAdd.y = Mathf.Max(cAdd.y, cDat.height * cScale.y);
            }
        }
        // When every size is zero, nothing is cached and the last name is left unchanged, so the
        // next frame tries again.
        if (cAdd.x > 0f || cAdd.y > 0f)
        {
            FLastGetSpriteName = MainSprite.spriteName;
            FNameSizeMap.Add(FLastGetSpriteName, cAdd);
            m_cCollider.size = cAdd;
        }
        return true;
    }
    private bool FDestroied = false;
    void Start()
    {
        FDestroied = false;
        if (MainSprite)
        {
            UISpriteAnimation cAnim = MainSprite.gameObject.GetComponent<UISpriteAnimation>();
            // Only a main sprite with a playing, enabled UISpriteAnimation sets the name to
            // string.Empty, which differs from the sentinel and so enables per-frame sizing.
            if (cAnim && cAnim.enabled && cAnim.isPlaying)
                FLastGetSpriteName = string.Empty;
        }
        //添加移入手放缩图标事件
        if (FEveTrigger)//ngui-exist-reference
        {
            // EventDelegate binds by method name, so renaming onHoverOverDo or onHoverOutDo breaks
            // these hooks.
            FEveTrigger.onHoverOver.Add(new EventDelegate(this, "onHoverOverDo"));
            FEveTrigger.onHoverOut.Add(new EventDelegate(this, "onHoverOutDo"));
        }
    }

    private string FLastGetSpriteName = C_NoUpdate;//上次获取到的图普名,如果名字没变,而尺寸变了,那就需要得到更新许可
    void Update()
    {
        UpdateColliderSize();
    }

    /// <summary>
    /// List<UISprite>--必须和此脚本在同一物件上-ngui-exist-reference
    /// </summary>
    private List<UISprite> FAllSpritesList = new List<UISprite>(); //用于跟踪碰撞器的合适大小范围
    /// <summary>
    /// Dictionary<string,Vector2>名字美寸对相加缓存
    /// </summary>
    private Dictionary<string, Vector2> FNameSizeMap = new Dictionary<string, Vector2>();
    #region gameobject-of-this-destroyed
    void OnDestroy()
    {
        FDestroied = true;
        // FDestroied is already true here, so FCollider only finds an existing collider and never
        // adds one.
        if (FCollider)
        {
            g_Func.DestroyAndGC(m_cCollider, false, true, false);
        }

        if (FEveTrigger)
        {
            g_Func.DestroyAndGC(m_cTrigger, false, true, false);
        }
    }
    #endregion

    #region MouseOver
    private void ChangeSpritesBright(float fVal)
    {
        if (FAllSpritesList == null)
            return;
        if (FAllSpritesList.Count <= 0)
            return;
        for (int i = 0; i < FAllSpritesList.Count;++i )
        {
            UISprite cSp = FAllSpritesList[i];
            if (!cSp)
                continue;
            if (!(bool)cSp.atlas)
                continue;
            if (!(bool)cSp.atlas.spriteMaterial)
                continue;
            // Only sprites whose atlas material uses the bright shader are affected, and _Bright
            // is set on that atlas material.
            if (cSp.atlas.spriteMaterial.shader!=FBrightShader)
                continue;
            cSp.atlas.spriteMaterial.SetFloat("_Bright", fVal);
            // The GameObject is switched off and then on again after the material value changes.
            g_Func.SetGOActive(cSp.gameObject, false);
            g_Func.SetGOActive(cSp.gameObject, true);
        }
    }
    private void onHoverOverDo()
    {
        // 1.5 while hovered; onHoverOutDo restores 1.
        ChangeSpritesBright(1.5f);
    }
    private void onHoverOutDo()
    {
        ChangeSpritesBright(1f);
    }
    #endregion

    #region public-trigger-add-interface
    /// <summary>
    /// Appends a handler by method name to the matching trigger list; enum values other than the
    /// three listed add nothing.
    /// </summary>
    public void AddTrigger(E_TriggerAddType eType,MonoBehaviour oContainer, string strFunctionName)
    {
        switch(eType)
        {
            case E_TriggerAddType.onHoverOver:
                FEveTrigger.onHoverOver.Add(new EventDelegate(oContainer, strFunctionName));
                break;
            case E_TriggerAddType.onHoverOut:
                FEveTrigger.onHoverOut.Add(new EventDelegate(oContainer, strFunctionName));
                break;
            case E_TriggerAddType.onClick:
                FEveTrigger.onClick.Add(new EventDelegate(oContainer, strFunctionName));
                break;
        }
    }
    #endregion
}
