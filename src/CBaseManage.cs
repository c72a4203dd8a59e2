/*
 * Base class for managers that must reset their own state when the player logs out.
 */
using UnityEngine;

public abstract class CBaseManage : MonoBehaviour
{
    public abstract void ResetOnLogout();
}
