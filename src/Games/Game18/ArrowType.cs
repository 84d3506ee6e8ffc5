/*
 * The direction an arrow on a way cell points: the index of its arrow sprite and of its spoken clip.
 */
namespace Games.Game18
{
	public enum ArrowType
	{
		UP,
		DOWN,
		LEFT,
		RIGHT
	}
}
