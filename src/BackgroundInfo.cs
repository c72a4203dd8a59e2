/*
 * Pairs a Unity texture with a Rect; copies of the struct share one texture reference.
 */
using UnityEngine;

internal struct BackgroundInfo
{
	public Texture2D Image;

	public Rect Rectangle;
}
