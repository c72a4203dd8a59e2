/*
 * Leaves a trail of fading copies behind a character. While playing and with a parent transform
 * set, it clones its own GameObject every 0.15 s under that parent and applies the stored pose,
 * step and facing to the clone's CFightRoleAction. Each frame it multiplies every clone's UIPanel
 * alpha by 0.9 and destroys clones that fall to 0.2 or below. SetParentTransform must come before
 * Play, and Stop or OnDestroy destroys every remaining clone.
 */
using System.Collections.Generic;
using Game.Type;
using Game.Utility;
using UnityEngine;

// 角色落影

public class CFadeShadow : MonoBehaviour
{
    /// <summary>
    /// Seconds between two clones; also the value m_fCDTime is reset to after each spawn and on
    /// Stop.
    /// </summary>
    private const float C_IntervalCD = 0.15f;

    private Transform m_ParentTransForm;
    private bool m_bIsPlaying = false;

    public E_Pose CurrentPose = E_Pose.Stand;
    public int CurrentStep = 1;
    public bool CurrentFaceTurnRight = false;

    private float m_fCDTime = 0.15f;
    private List<UIPanel> m_Shadows = new List<UIPanel>();
    private List<int> m_NeedDestroyIdx = new List<int>();

	// Use this for initialization
	private void Start ()
    {

	}

    // Update is called once per frame
    private void Update()
    {
        if (m_ParentTransForm == null)
        {
            return;
        }

        if (!m_bIsPlaying)
        {
            return;
        }

        m_fCDTime -= Time.deltaTime;
        // The countdown is clamped to exactly zero, so the equality test below catches every frame
        // where the interval has run out.
        if (m_fCDTime < 0.0f)
        {
            m_fCDTime = 0.0f;
        }

        if (m_fCDTime == 0.0f)
        {
            GameObject A = Object.Instantiate(this.gameObject) as GameObject;    //duplicate this one
            // Parenting to this object's own parent first makes the copied localPosition mean the
            // same spot. Assigning the trail parent afterwards keeps that world position.
            A.transform.parent = this.gameObject.transform.parent;
            A.transform.localPosition = this.gameObject.transform.localPosition;
            A.transform.parent = m_ParentTransForm;
            A.transform.localScale = Vector3.one;
            UIPanel sc = A.GetComponent<UIPanel>();
            m_Shadows.Add(sc);

            m_fCDTime = C_IntervalCD;

            CFightRoleAction action = A.GetComponent<CFightRoleAction>();
            if (action != null)
            {
                action.SetNameShow(false);
                action.SetPose(CurrentPose);
                action.SetPoseStep(CurrentStep);
                action.FaceTurnRight(CurrentFaceTurnRight);
            }
        }

        int uiCount = m_Shadows.Count;

        if (uiCount == 0)
        {
            return; //There is no CFadeShadows
        }

        for (int i = 0; i < uiCount; i++)
        {
            if (m_Shadows[i] == null)
            {
                continue;
            }

            // Starting from alpha 1, the clone reaches 0.9^15 ≈ 0.206 after 15 frames and 0.9^16 ≈
            // 0.185 on the 16th, so it is destroyed on that frame.
            m_Shadows[i].alpha *= 0.9f;
            if (m_Shadows[i].alpha <= 0.2f)
            {
                m_NeedDestroyIdx.Add(i);
                Game.Utility.g_Func.DestroyAndGC(m_Shadows[i].gameObject);
                m_Shadows[i] = null;
            }
        }//for

        // Indices were collected in ascending order, and each removal shifts later entries down by
        // one. For indices 1 and 3, RemoveAt(1) runs first, then RemoveAt(3-1=2).
        uiCount = 0;
        for (int i = 0; i < m_NeedDestroyIdx.Count;i++)
        {
            m_Shadows.RemoveAt(m_NeedDestroyIdx[i]-uiCount);
            uiCount++;
        }
        m_NeedDestroyIdx.Clear();
    }

    private void OnDestroy()
    {
        Stop();
    }

    public void SetParentTransform(Transform parentTransform)
    {
        m_ParentTransForm = parentTransform;
    }

    public void Play()
    {
        Play(true);
    }

    public void Stop()
    {
        Play(false);
    }

    public void Play(bool bPlay)
    {
        // Without a parent transform, both Play and Stop do nothing.
        if (m_ParentTransForm == null)
        {
            return;
        }

        // Repeated Play or Stop calls are ignored, so Stop only clears clones once.
        if (m_bIsPlaying == bPlay)
        {
            return;
        }
        m_bIsPlaying = bPlay;

        if (!bPlay)
        {
            // Resetting the countdown makes the next Play wait a full interval before its first
            // clone.
            m_fCDTime = C_IntervalCD;
            while (m_Shadows.Count > 0)
            {
                Game.Utility.g_Func.DestroyAndGC(m_Shadows[0].gameObject);
                m_Shadows[0] = null;
                m_Shadows.RemoveAt(0);
            }
            m_NeedDestroyIdx.Clear();
        }
    }
}
