/*
 * Relays iTween Vector2 progress to the optional UpdateValue callback; the start notification does
 * nothing.
 */
using Game.Type;
using UnityEngine;

public class CFightLightiTweenReceiver : MonoBehaviour, iTweenVector2ToInterface
{
	public ProcOfVoidWithV2 UpdateValue;

	public void OniTweenStart()
	{
	}

	public void OniTweenComplete()
	{
		if (UpdateValue != null)
		{
			// On completion, reports the object's local x and y position rather than a tweened
			// value.
			UpdateValue(new Vector2(base.transform.localPosition.x, base.transform.localPosition.y));
		}
	}

	public void OniTweenUpdate(Vector2 v2Parameter)
	{
		if (UpdateValue != null)
		{
			UpdateValue(v2Parameter);
		}
	}
}
