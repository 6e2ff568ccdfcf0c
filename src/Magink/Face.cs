/*
 * Names the two horizontal directions, left and right, something can face.
 */
namespace Magink{
	public enum Face{
		left,
		right
	}
}
