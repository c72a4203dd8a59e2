using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// #UISpriteAnimation2# 以秒為單位的換圖間隔(framesPerSecond 存的是每張圖的秒數), 可選擇換圖時調整圖片大小.
/// 場景元素由 CMap 依 SpriteNames 統一換圖, 自行播放時依間隔換圖.
/// </summary>
public class UISpriteAnimation2 : UISpriteAnimation
{
	private float m_fGapTime = 0.1f;		// 每張圖的秒數
	private float m_fPassTime = 0f;
	private UISprite m_cSprite = null;

	/// <summary>
	/// 換圖時是否 MakePixelPerfect
	/// </summary>
	public bool AutoSnap = false;

	/// <summary>
	/// 每張圖的間隔秒數
	/// </summary>
	public new float framesPerSecond
	{
		get { return m_fGapTime; }
		set { m_fGapTime = value; }
	}

	/// <summary>
	/// 動畫的圖片名稱(依 namePrefix 從圖集取得)
	/// </summary>
	public List<string> SpriteNames
	{
		get
		{
			if (mSpriteNames.Count == 0)
				RebuildSpriteList();
			return mSpriteNames;
		}
	}

	protected override void Update()
	{
		if (!mActive || m_fGapTime <= 0f || SpriteNames.Count <= 1)
			return;
		m_fPassTime += Time.deltaTime;
		if (m_fPassTime < m_fGapTime)
			return;
		m_fPassTime = 0f;
		if (++mIndex >= mSpriteNames.Count)
		{
			mIndex = 0;
			mActive = mLoop;
			if (!mActive)
				return;
		}
		if (m_cSprite == null)
			m_cSprite = GetComponent<UISprite>();
		if (m_cSprite == null)
			return;
		m_cSprite.spriteName = mSpriteNames[mIndex];
		if (AutoSnap)
			m_cSprite.MakePixelPerfect();
	}
}
