/*
 * Distinguishes projectile attacks from melee attacks by a two-value enum.
 */
namespace Magink{
	public enum AttackType{
		Projectile,
		melee
	}
}
