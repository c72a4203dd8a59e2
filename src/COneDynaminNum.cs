/*
 * Hands its own game object to DestroyAndGC when OniTweenComplete is called.
 */
using UnityEngine;

public class COneDynaminNum : MonoBehaviour {
	
	public void OniTweenComplete ()
	{
		Game.Utility.g_Func.DestroyAndGC(gameObject, false, false, false);
	}
}
