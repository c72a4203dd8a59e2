/*
 * Plays several child UISpriteAnimation3 sprites in lockstep from one shared frame index instead
 * of letting each animate on its own. ResetAndSyncPlay collects the children, picks the one with
 * the most frames as the main animation, and pads the shorter ones to that length. It adopts the
 * slowest positive frame rate, then resets and pauses every child so only this component changes
 * their sprites. About once per wall-clock second, Update pauses any child whose own animation
 * reports itself active again. It then advances the shared index and copies each child's sprite
 * name for that index onto its UISprite.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CSpriteAnimationGroup : MonoBehaviour
{
    private UISpriteAnimation3 m_MainAnim;
    private UISprite m_MainPic;
    private UISpriteAnimation3 mMainAnim
    {
        get { return m_MainAnim; }
        set { m_MainAnim = value; }
    }
    private UISprite mMainPic
    {
        get { return m_MainPic; }
        set { m_MainPic = value; }
    }
    private List<UISpriteAnimation3> m_SprAnimList = new List<UISpriteAnimation3>();
    private List<UISprite> m_SpriteList = new List<UISprite>();
    private int mFPS = 30;
    private float mDelta = 0f;
    private int mIndex = 0;
    private DateTime m_CheckTime = DateTime.Now;
    private bool mActive = true;
    private bool mLoop = true;
    private bool mNeedMakePixelPerfect = true;
    private bool mNeedAlwaysShown = false;

    public int mFramesPerSecond
    {
        get { return mFPS; }
        set { mFPS = value; }
    }

    public bool NeedMakePixelPerfect
    {
        get { return mNeedMakePixelPerfect; }
        set { mNeedMakePixelPerfect = value; }
    }
    public bool NeedAlwaysShown
    {
        get { return mNeedAlwaysShown; }
        set { mNeedAlwaysShown = value; }
    }

    void Update()
    {
        CheckAndSyncPlay();
        UpdateSpriteAnim();
    }

    void UpdateSpriteAnim()
    {
        if (mActive && (mMainAnim != null) && mMainAnim.GetSpriteNamesCount() > 0 && Application.isPlaying && mFPS > 0)
        {
            mDelta += RealTime.deltaTime;
            float rate = 1f / mFPS;
            string spriteName = string.Empty;
            if (rate < mDelta)
            {
                // Consumes one frame's worth of time and drops any remainder beyond a full frame,
                // so at most one frame advances per Update. Example at 30 fps (rate about 0.0333):
                // mDelta 0.1 becomes 0.0667, then 0.0667 % 0.0333 leaves almost nothing.
                mDelta = (0f < rate) ? mDelta - rate : 0f;
                if (mDelta > rate)
                    mDelta = mDelta % rate;

                // On wrapping past the last frame, a non-looping group turns itself off here, and
                // the check below then skips drawing frame 0.
                if (++mIndex >= mMainAnim.GetSpriteNamesCount())
                {
                    mIndex = 0;
                    mActive = mLoop;
                }

                if (mActive)
                {
                    for(int i=0;i<m_SprAnimList.Count;i++)
                    {
                        if (i < m_SpriteList.Count && m_SpriteList[i] != null)
                        {
                            if (!m_SpriteList[i].gameObject.activeSelf)
                                continue;

                            spriteName = m_SprAnimList[i].GetSpriteName(mIndex);
                            if (string.IsNullOrEmpty(spriteName))
                            {
                                // With no name for this index the sprite is hidden, unless
                                // NeedAlwaysShown keeps the previous sprite visible.
                                if(!NeedAlwaysShown)
                                    m_SpriteList[i].alpha = 0;
                            }
                            else
                            {
                                m_SpriteList[i].alpha = 1;
                                m_SpriteList[i].spriteName = spriteName;
                            }
                            if(NeedMakePixelPerfect)
                                m_SpriteList[i].MakePixelPerfect();
                        }
                    }
                }
            }
        }
    }

    void DoInit()
    {
        mDelta = 0f;
        mIndex = 0;
        mActive = true;
        mLoop = true;
    }
    void CheckAndSyncPlay()
    {
        // Compares only the seconds field of the clock, so the rebuild runs about once per second,
        // whenever that field changes.
        if(m_CheckTime.Second != DateTime.Now.Second)
        {
            CheckAndRebuildSpriteList();
            m_CheckTime = DateTime.Now;
        }
    }

    public void ResetAndSyncPlay()
    {
        DoInit();
        FindChildUISpriteAnimation();
        FillTheSameSizeSpriteAnim();
        // GetMinPlaySpeed starts from the current rate, so repeated calls can only keep or lower
        // mFramesPerSecond.
        mFramesPerSecond = GetMinPlaySpeed();
        DoSyncSetting();
        Play();
    }

    /// <summary>
    /// Rewinding and pausing each child stops it from advancing its own sprite, leaving
    /// UpdateSpriteAnim as the only driver.
    /// </summary>
    void DoSyncSetting()
    {
        for (int i = 0; i < m_SprAnimList.Count; i++)
        {
            m_SprAnimList[i].ResetToBeginning();
            m_SprAnimList[i].Pause();
        }
    }
    void CheckAndRebuildSpriteList()
    {
        for(int i=0;i<m_SprAnimList.Count;i++)
        {
            if (!m_SprAnimList[i].gameObject.activeSelf)
                continue;

            if (m_SprAnimList[i].frames == 0)
                m_SprAnimList[i].RebuildSpriteList2(0);
            if (m_SprAnimList[i].GetActive())
            {
                m_SprAnimList[i].Pause();
            }
        }
    }

    void FindChildUISpriteAnimation()
    {
        mMainAnim = null;
        mMainPic = null;
        m_SprAnimList.Clear();
        m_SpriteList.Clear();

        UISpriteAnimation3 uisprtAnim;
        // GetComponentsInChildren without arguments includes this GameObject itself and skips
        // inactive objects, so children hidden at reset are not grouped.
        UISprite[] gamObjArray = transform.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < gamObjArray.Length; i++)
        {
            uisprtAnim = (UISpriteAnimation3)gamObjArray[i].transform.GetComponent<UISpriteAnimation3>();
            if (uisprtAnim != null)
            {
                if (uisprtAnim.frames == 0)
                    uisprtAnim.RebuildSpriteList();
                // The child with the most frames becomes the main animation; on ties the first one
                // found stays.
                if (mMainAnim == null)
                {
                    mMainAnim = uisprtAnim;
                    mMainPic = gamObjArray[i];
                }
                else if (mMainAnim.frames < uisprtAnim.frames)
                {
                    mMainAnim = uisprtAnim;
                    mMainPic = gamObjArray[i];
                }
                // Reassigned on every match, so it ends as the loop flag of the final main
                // animation.
                mLoop = mMainAnim.GetLoop();
                m_SprAnimList.Add(uisprtAnim);
                m_SpriteList.Add(gamObjArray[i]);
            }
        }
    }

    void FillTheSameSizeSpriteAnim()
    {
        for(int i=0;i<m_SprAnimList.Count;i++)
        {
            if(mMainAnim.frames > m_SprAnimList[i].frames)
            {
                m_SprAnimList[i].RebuildSpriteList2(mMainAnim.frames);
            }
        }
    }
    public int GetMinPlaySpeed()
    {
        // Example: with mFPS 30 and children at 24, 12 and 0 frames per second, the 0 is skipped
        // and 12 is returned; with no positive child rate the current mFPS comes back unchanged.
        int minSpeed = mFPS;
        for(int i=0;i<m_SprAnimList.Count;i++)
        {
            if (m_SprAnimList[i].framesPerSecond <= 0)
                continue;

            if (m_SprAnimList[i].framesPerSecond < minSpeed)
                minSpeed = m_SprAnimList[i].framesPerSecond;
        }

        return minSpeed;
    }

    public void Play()
    {
        mActive = true;
    }

    public void Pause()
    {
        mActive = false;
    }
}
