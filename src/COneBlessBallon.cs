/*
 * Moves this object straight toward the target set by RefreshTarget, 2 units per frame with no
 * frame-time scaling, and destroys it on arrival.
 */
using UnityEngine;

public class COneBlessBallon : MonoBehaviour
{
    private Vector3 m_target;
        
    void Update()
    {
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, m_target, 2f);

        if (transform.localPosition == m_target)
        {
            Game.Utility.g_Func.DestroyAndGC(gameObject);
        }
    }

    public void RefreshTarget()
    {
        // Keeps x and z and sets y to 0; until this is called, the target is the local origin.
        m_target = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
    }
}
