/*
 * Animates one popped-out sprite: dopump or dopump2 sends the object along a three-point path and
 * plays a sound, and then Update waits 0.8 seconds before fading the UISprite out. When alpha
 * first drops below 0.85, OnStopDo fires once with the index set by SetIndex, and at alpha 0 the
 * object destroys itself.
 */
using UnityEngine;
using Game.Type;
public class COnePumpItem : MonoBehaviour
{

    /// <summary>
    /// Path duration before scaling; it is divided by the game root's x scale, so a root scale of
    /// 0.5 gives 5 seconds.
    /// </summary>
    private const float fTime = 2.5f;
    private bool began = false;
    private UISprite Thesprite = null;
    public ProcOfVoidWithByte OnStopDo;
    private byte m_byindex = 0;
    private bool m_bCallStop = false;

    public void SetIndex(byte index)
    {
        m_byindex = index;
    }
    public void dopump()
    {
        began = true;
        time1 = 0.0f;
        Thesprite = this.GetComponent<UISprite>();
        // The random horizontal offset bends the arc: the peak sits at rangex and the end at twice
        // that, at y -30 here and y +10 in dopump2.
        float rangex = UnityEngine.Random.Range(-50, 50.0f);

        Vector3[] path = new Vector3[3];
        path[0] = new Vector3(0, 40, 0);
        path[1] = new Vector3(rangex, 75 + UnityEngine.Random.Range(-20.0f,20.0f), 0);
        path[2] = new Vector3( 2* rangex   ,- 30, 0);
        float gameScale = 1 / WL.GameRootObj.transform.localScale.x;
        Game.Utility.gGameRuleFunc.MovePathWithItween(path, fTime * gameScale, string.Empty, string.Empty, string.Empty, this.gameObject);
        WL.PlaySEB("wav0152");
    }
    public void dopump2()
    {
        began = true;
        time1 = 0.0f;
        Thesprite = this.GetComponent<UISprite>();
        float rangex = UnityEngine.Random.Range(-50, 50.0f);

        Vector3[] path = new Vector3[3];
        path[0] = new Vector3(0, 40, 0);
        path[1] = new Vector3(rangex, 75 + UnityEngine.Random.Range(-20.0f, 20.0f), 0);
        path[2] = new Vector3(2 * rangex,+10, 0);
        float gameScale = 1 / WL.GameRootObj.transform.localScale.x;
        Game.Utility.gGameRuleFunc.MovePathWithItween(path, fTime * gameScale, string.Empty, string.Empty, string.Empty, this.gameObject);
        WL.PlaySEB("wav0152");
    }
    private float time1 = 0.0f;
    private bool Go = false;

    /// <summary>
    /// No fading happens until dopump or dopump2 sets began; time1 then counts up to 0.8 seconds
    /// before Go switches fading on.
    /// </summary>
    private void Update()
    {
        if (began)
        {
            if (Go)
            {
                if (Thesprite)
                {
                    if (Thesprite.color.a > 0.0f)
                    {
                        float a = Thesprite.color.a;
                        // Alpha drops by deltaTime / 0.75 each frame, so a fully opaque sprite
                        // fades out in 0.75 seconds and passes 0.85 after about 0.11 seconds.
                        Thesprite.color = new Color(Thesprite.color.r, Thesprite.color.g, Thesprite.color.b, a - Time.deltaTime / 0.75f);
                    }
                    else
                    {
                        // A value that overshoots below zero is clamped to exactly 0 so that the
                        // equality test below can end the effect.
                        Thesprite.color = new Color(Thesprite.color.r, Thesprite.color.g, Thesprite.color.b, 0.0f);
                    }
                    if (Thesprite.color.a == 0.0f)
                    {
                        began = false;
                        Destroy(this.gameObject);
                    }

                    // m_bCallStop limits OnStopDo to a single call even though alpha stays below
                    // 0.85 for the rest of the fade.
                    if (!m_bCallStop)
                    {
                        if (Thesprite.color.a < 0.85f)
                        {
                            if (OnStopDo != null)
                            {
                                OnStopDo(m_byindex);
                            }
                            m_bCallStop = true;
                        }
                    }

                }
            }
            else
            {

                if (time1 > 0.8f)
                {
                    Go = true;
                }
                else
                {
                    time1 += Time.deltaTime;
                }
            }
        }
    }
}
