/*
 * Uses the same -1, 0 and 1 values as Direction, with zero meaning no disabling.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}
}
