/*
 * Fits a UI camera to the screen and keeps it over a map area around a target transform. The view
 * is 450 units high when the screen is wider than 16:9, and 800 units wide otherwise. The visible
 * rectangle, plus a margin, goes into WL.MainCamRC, which WL.isInScreen tests for overlap.
 * AdjCamera centres the camera on the target, clamps it at each map edge, and then calls
 * DoUpdateCheckRC. It moves the form root only when that rectangle was rebuilt.
 */
using UnityEngine;

public class CCameraManager : MonoBehaviour
{
    GameObject m_GoCamera;
    UIRoot m_UIRoot_Form;

    float m_fLastUpdX;
    float m_fLastUpdY;
    float fAdjW;
    float fAdjH;
    float fHalfAdjW;
    float fHalfAdjH;

    /// <summary>
    /// Margin added on every side of MainCamRC, so objects just off screen still count as visible.
    /// </summary>
    float fSpace = 10;

    public float AdjW
    {
        get
        {
            // Example: at 2400x1080 the ratio is about 2.22, so AdjW = 450/1080*2400 = 1000 and
            // AdjH = 450. At 1920x1080 AdjW is 800 and AdjH is 450.
            if ((float)Screen.width / (float)Screen.height > 1.7777777777f)
                fAdjW = 450f / Screen.height * Screen.width;
            else
                fAdjW = 800;
            return fAdjW;
        }
    }

    public float AdjH
    {
        get
        {
            if ((float)Screen.width / (float)Screen.height > 1.7777777777f)
                fAdjH = 450;
            else
                fAdjH = 800f / Screen.width * Screen.height;
            return fAdjH;
        }
    }

    public float HalfAdjW
    {
        get
        {
            return AdjW / 2.0f;
        }
    }

    public float HalfAdjH
    {
        get
        {
            return AdjH / 2.0f;
        }
    }





    public GameObject GoCamera
    {
        get
        {
            // Unity's null check also treats a destroyed object as null, so a destroyed camera is
            // looked up again.
            if (m_GoCamera == null)
                m_GoCamera = GameObject.Find("UI Root/Camera");

            return m_GoCamera;
        }
        set
        {
            m_GoCamera = value;
        }
    }

    public UIRoot UIRoot_Form
    {
        get
        {
            if (m_UIRoot_Form == null)
            {
                GameObject c_Obj = GameObject.Find("UI Root_Form");
                if (c_Obj != null)
                {
                    m_UIRoot_Form = c_Obj.GetComponent<UIRoot>();
                }
            }

            return m_UIRoot_Form;
        }
        set
        {
            m_UIRoot_Form = value;
        }
    }

    public bool DoUpdateCheckRC(bool bForce = false)
    {
        if (GoCamera == null)
        {
            return false;
        }

        Vector3 pos = GoCamera.transform.localPosition;


        // With AdjW 800, AdjH 450 and the camera at (0,0), the rect is x -410, y -235, width 820,
        // height 470.
        if (bForce == true || pos.x != m_fLastUpdX || pos.y != m_fLastUpdY)
        {
            WL.MainCamRC = new Rect(pos.x - (HalfAdjW + fSpace), pos.y - (HalfAdjH + fSpace), AdjW + fSpace * 2, AdjH + fSpace * 2);

            m_fLastUpdX = pos.x;
            m_fLastUpdY = pos.y;

            return true;
        }

        return false;
    }


    //cRect為要限定相機可視範圍(所在MAP大小),tr為目前人物
    public void AdjCamera(Transform tr, Rect cRect, bool bForceDo = false)
    {
        if (GoCamera == null)
        {
            return;
        }
        GoCamera.transform.position = new Vector3(tr.position.x, tr.position.y);
        Vector3 v;


        // The top-left clamp point, taken from the target's parent space into world space.
        v = tr.parent.TransformVector(new Vector3(HalfAdjW, HalfAdjH * -1));

        if (tr.localPosition.y + HalfAdjH > cRect.y)
        {
            GoCamera.transform.position = new Vector3(GoCamera.transform.position.x, v.y);
        }

        if (tr.localPosition.x - HalfAdjW < cRect.x)//左邊
        {
            GoCamera.transform.position = new Vector3(v.x, GoCamera.transform.position.y);
        }

        //右下

        //人物在MAP中心 特別處理
        if (AdjW > cRect.width)
        {
            
            // When the view is wider than the map, the right-edge clamp uses the same x as the
            // left-edge clamp.
            v = tr.parent.TransformVector(new Vector3(HalfAdjW, (cRect.y + cRect.height - HalfAdjH) * -1));
        }
        else
        {
            
            v = tr.parent.TransformVector(new Vector3((cRect.x + cRect.width - HalfAdjW), (cRect.y + cRect.height - HalfAdjH) * -1));//右邊
        }


        if (tr.localPosition.y - HalfAdjH < cRect.y - cRect.height)
        {
            GoCamera.transform.position = new Vector3(GoCamera.transform.position.x, v.y);
        }

        if (tr.localPosition.x + HalfAdjW > cRect.x + cRect.width)
        {
            GoCamera.transform.position = new Vector3(v.x, GoCamera.transform.position.y);
        }


        // The form root follows only when the rect was refreshed, or when bForceDo is set.
        if (DoUpdateCheckRC(bForceDo) == false)
        {
            return;
        }
        AdjForm();
    }

    private void AdjForm()
    {
        if (UIRoot_Form != null)
            UIRoot_Form.transform.position = GoCamera.transform.position;
    }
}
