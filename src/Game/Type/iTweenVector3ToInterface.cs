/*
 * Callbacks for a Vector3 tween: start, completion and an update that gets a Vector3.
 */
using UnityEngine;
using System;

namespace Game.Type
{
	public interface iTweenVector3ToInterface {
		void OniTweenStart();
		void OniTweenComplete();
	    void OniTweenUpdate(Vector3 v3Parameter);
	}
}
