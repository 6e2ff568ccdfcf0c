/*
 * Copies normalized keyboard axes into the joystick's vector each frame.
 */
using UnityEngine;

public class WASDMove : MonoBehaviour {

	[SerializeField]
	private VirtualJoystick joyStick;

	private Vector2 dir = Vector2.zero;

	private bool isFirstZero = true;

	void Update() {
		dir.x = Input.GetAxisRaw ("Horizontal");
		dir.y = Input.GetAxisRaw ("Vertical");
		dir.Normalize ();

		// Zero is written only once after release, so idle frames leave touch input untouched.
		if (dir == Vector2.zero && isFirstZero) {
			isFirstZero = false;
			joyStick.mInputVector = dir;
		} else if(dir != Vector2.zero) {
			joyStick.mInputVector = dir;
			isFirstZero = true;
		}
	}
}
