/*
 * Turns pointer presses and drags on a background image into a direction vector and moves a knob
 * image to match. Pointer down reuses the drag path, while pointer up and SetAble(false) reset the
 * vector and knob to zero. Other code reads the result through Direction().
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {
	private static VirtualJoystick mVirtualJoystick;

	public Image bgImg;
	public Image joystickImg;
	[SerializeField]
	public Vector3 mInputVector;
	public bool enable;

	public static VirtualJoystick getInstance() {
		if (mVirtualJoystick == null) {
			// The scene search runs only while no instance is cached.
			mVirtualJoystick = FindObjectOfType<VirtualJoystick> ();

			if (mVirtualJoystick == null) {
				Debug.LogError ("VirtualJoystick do not exist!!!");
				return null;
			}
		}

		return mVirtualJoystick;
	}

	void Start() {
		enable = true;
	}

	public virtual void OnDrag(PointerEventData ped) {
		if (!enable) {
			return;
		}
		Vector2 pos;
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImg.rectTransform, ped.position, ped.pressEventCamera, out pos)) {
			// Offsets become fractions of the background size, e.g. 150 px on a 200 px-wide image
			// gives 0.75.
			pos.x = (pos.x / bgImg.rectTransform.sizeDelta.x);
			pos.y = (pos.y / bgImg.rectTransform.sizeDelta.y);

			mInputVector = new Vector3(pos.x, pos.y, 0);
			// Clamping to length 0.4 keeps the knob near the background: 0.75 becomes 0.4, so the
			// knob sits 80 px out.
			mInputVector = (mInputVector.magnitude > 0.4f) ? mInputVector.normalized * 0.4f : mInputVector;
			joystickImg.rectTransform.anchoredPosition = new Vector3(mInputVector.x * (bgImg.rectTransform.sizeDelta.x), mInputVector.y * (bgImg.rectTransform.sizeDelta.y));

			// Once the knob is placed, any nonzero offset becomes length 1, so (0.4, 0) reads as
			// (1, 0).
			mInputVector = mInputVector.normalized;
		}
	}

	public virtual void OnPointerDown(PointerEventData ped) {
		if (!enable) {
			return;
		}
		OnDrag(ped);
	}

	public virtual void OnPointerUp(PointerEventData ped) {
		if (!enable) {
			return;
		}
		mInputVector = Vector3.zero;
		joystickImg.rectTransform.anchoredPosition = Vector3.zero;
	}

	public Vector2 Direction() {
		return new Vector2(mInputVector.x, mInputVector.y);
	}

	public void SetAble(bool sw) {
		enable = sw;

		if (sw == false) {
			mInputVector = Vector3.zero;
			joystickImg.rectTransform.anchoredPosition = Vector3.zero;
		}
	}

}
