/*
 * Ten read kinds numbered from zero: None first, and eDouble last at nine.
 */
namespace Game.Connect
{
	public enum E_PacketReadType
	{
		None,
		eInt,
		eWord,
		eDWord,
		eByte,
		eBool,
		eFloat,
		eString,
		eCharArray,
		eDouble
	}
}
