/*
 * Single audio channel kinds: None 0 and BGM 1.
 */
using UnityEngine;

namespace Game.Type
{
	public enum E_SingleAudio
	{
		None,

		BGM
	}
}
