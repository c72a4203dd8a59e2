/*
 * Plays the effect of a star sign rising into the sky. On creation, LinkAllObj finds the Star
 * root, its sprite child and the Particle child, and hides the particles. When the form is shown,
 * the star is reset to the origin and OpenStarToSky asks StarSystemManager to download the sign
 * chosen by Star_Kind. SetStarAtlas then assigns the sprite, starts the particles and plays the
 * sound. Each frame, Update moves the star upward while the manager is at the StarToSky step and
 * the sprite has an atlas. When the star reaches half the screen height, it shows the star system
 * UI, stops the particles and hides itself.
 */
using Game.Const;
using Game.Type;
using UnityEngine;
using Game.Utility;
using Game.Logic;

/// <summary>
/// 星座直上天效果, 管理器
/// </summary>
public class CStarToSkyManager: CBaseForm
{
  /// <summary>
  /// Sound effect name played by SetStarAtlas.
  /// </summary>
  private const              string             C_StarToSkySEB  = "wav0149";

  private GameObject gObj_Star          = null;        // 星座主体物件
  private UISprite   uiSprite_Star      = null;        // 星座主体物件中的Sprite
  private GameObject gObj_Particle      = null;        // 粒子物件
  private UISprite   uiSprite_Particle  = null;        // 粒子物件中的Sprite
  private UISpriteAnimation uiSpriteAni_Particle = null;        // 粒子物件中的StripAni

  /// <summary>
  /// FormObjName
  /// </summary>
  public override string MyObjName { get { return "Panel_StarToSky";} }
  
  /// <summary>
  /// 窗体事件处理
  /// </summary>
  public override void OnCreateDo() {
    if( FShowObj == null ) {
      return;
    }

    LinkAllObj();         // 载入档后就连结全部物件
  }
  
  /// <summary>
  /// 可见性改变时的处理
  /// </summary>
  public override void OnShowStateChange() {
    if( FShowObj == null ) {
      return;
    }

    if( Visible ) {
      OnAppearDo();
    } else {
    }
  }

  /// <summary>
  /// 执行显示动作
  /// </summary>
  private void OnAppearDo( ) {
	  // Resets the star to the centre so every showing starts the rise from the same point.
	  gObj_Star.transform.localPosition = Vector3.zero;
	  OpenStarToSky ();
  }

  /// <summary>
  /// 结束效果
  /// </summary>
  public void DoDisappear(){
	  gObj_Star.transform.localPosition = Vector3.zero;
	  Disappear();
  }

  #region MonoBehavior
	private void Start() {
	}

	private void Update() {
		StarToSky();
	}
  #endregion

  #region class method
  /// <summary>
  /// 连结Form上全部实体
  /// </summary>
  private void LinkAllObj() {
	  if( FShowObj == null ) {
		  return;
	  }

	  GameObject tmpObj = null;


	  // 显示星座效果根目录
	  tmpObj = g_Func.FindObjChild( FShowObj, "Star" );
	  if( tmpObj != null ) {
		  gObj_Star = tmpObj;

		  // 显示星座
		  tmpObj = g_Func.FindObjChild( gObj_Star, "uiSprite_Star" );
		  if( tmpObj != null) {
			  uiSprite_Star = tmpObj.GetComponent<UISprite>();                    
		  }

		  // 显示粒子特效
		  tmpObj = g_Func.FindObjChild( gObj_Star, "Particle" );
		  if( tmpObj != null) {
			  gObj_Particle = tmpObj;
			  uiSprite_Particle = gObj_Particle.GetComponent<UISprite>();      
			  uiSpriteAni_Particle = gObj_Particle.GetComponent<UISpriteAnimation>();
			  g_Func.SetGOActive( gObj_Particle , false );
		  }
	  }
  }

  /// <summary>
  /// 启动星座直上天效果并播放
  /// </summary>
  private void OpenStarToSky() {
    if( !CheckManagerExist()) return;

	// Star_Kind is cast to an int index into CH_StarName to get the name passed to the download.
	string StarKind = Game.Const.gStarSystemConst.CH_StarName[(int)WL.GameManager.StarSystemManager.Star_Kind];

	 // 动态载入星座档案
	WL.GameManager.StarSystemManager.CallDownloadStar( StarKind );
  }

  /// <summary>
  /// 设定星座直上天效果图档， 展开播放特效
  /// </summary>
  public void SetStarAtlas( UIAtlas uiAtlas, string strSpriteName ) {
	  if( !uiSprite_Star ) {
		  return;
	  }
	  uiSprite_Star.atlas  = uiAtlas;
	  // The sprite name gets a "-01" suffix, so "X" becomes "X-01".
	  uiSprite_Star.spriteName = strSpriteName + "-01";
	  // Resizes the sprite to the native size of its atlas frame.
	  uiSprite_Star.MakePixelPerfect();

	  PlayParticle();
	  WL.PlaySEB (C_StarToSkySEB);
  }
  #endregion


  #region 粒子特效
  /// <summary>
  /// 开始播放粒子效果
  /// </summary>
  private void PlayParticle() {

	  // Particles play only when all three particle parts were linked and the sprite has an atlas;
	  // Play is skipped if the animation is already running.
	  if (gObj_Particle && uiSpriteAni_Particle && uiSprite_Particle) {
		  if (uiSprite_Particle.atlas != null) {
		  g_Func.SetGOActive(gObj_Particle, true);
		  if (!uiSpriteAni_Particle.isPlaying) {
			  uiSpriteAni_Particle.Play();
		  }
		  }
	  }
  }

  /// <summary>
  /// 停止粒子效果
  /// </summary>
  private void StopParticle() {
	  if (gObj_Particle) {
		  g_Func.SetGOActive(gObj_Particle, false);
		  if (uiSpriteAni_Particle) {
			  uiSpriteAni_Particle.Pause();
		  }
	  }
  }
  #endregion

  #region 星座直上天效果
  /// <summary>
  /// 星座直上天
  /// </summary>
  private void StarToSky() {
    if( !CheckManagerExist() ) return;

	// Movement waits for the StarToSky step, and for an atlas, which the sprite lacks until
	// SetStarAtlas assigns one.
	if( WL.GameManager.StarSystemManager.E_StarStep != E_Star_Step.StarToSky ) {
		return;
	}
    if( uiSprite_Star == null ){
		return;
	}
    if( uiSprite_Star.atlas == null ) {
		return;
	}

	if( gObj_Star == null ) {
		return;
	}
	// Target height is half the screen, for example 540 on a 1080-pixel screen; this check comes
	// before the move, so the finish runs on the frame after the star arrives.
	if( gObj_Star.transform.localPosition.y >= Screen.height/2f ) {
	  UIHandle.UI_StarSystem.TriggerAppear();
      StopParticle();
      Disappear();
    }

	// Moves up to 100 units per second toward the target without overshooting; from 0 to 540 that
	// takes 5.4 seconds, and the exact arrival satisfies the >= check above.
	gObj_Star.transform.localPosition = Vector3.MoveTowards(gObj_Star.transform.localPosition, new Vector3(0, Screen.height/2f, 0), Time.deltaTime * 100);
  }
  #endregion

  #region Helper Method
  /// <summary>
  /// 检查Manager是否存在
  /// </summary>
  private bool CheckManagerExist() {
    if( WL.GameManager == null) {
		return false;
	}

    if (WL.GameManager.StarSystemManager == null) {
		return false;
	}

    return true;
  }
  #endregion
}
