/*
 * Names seven character states, from idle and move to death and disappear.
 */
namespace Magink{
	public enum CharacterState{
		Idle,
		Move,
		Attack,
		Dash,
		Hurt,
		Death,
		Disappear
	}
}
