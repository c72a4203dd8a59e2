/*
 * Callbacks for a Vector2 tween: start, completion and an update that gets a Vector2.
 */
using UnityEngine;
using System;

namespace Game.Type
{
	public interface iTweenVector2ToInterface {
		void OniTweenStart();
		void OniTweenComplete();
	    void OniTweenUpdate(Vector2 v2Parameter);
	}
}
