/*
 * Lists skill kinds; lightning, fire and ice double as indexes 0 to 2.
 */
namespace Magink{
	public enum SkillType{
		lightning,
		fire,
		ice,
		length,
		nothing
	}
}
