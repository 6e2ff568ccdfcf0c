/*
 * Spins this sprite about its z axis with a random vertical stretch and starting angle, easing its
 * per-step rotation toward 5 or -5 degrees.
 */
using UnityEngine;

public class DarkLightController : MonoBehaviour
{
	private float finalSpeed;
	private float currentSpeed;

	public bool test;

	[SerializeField]
	private SpriteRenderer darklightSprite;

	// Start is called before the first frame update
	void Start()
	{
		currentSpeed = 0;

		// Random.Range with int bounds excludes the upper bound, so this is an even pick between
		// the two directions.
		finalSpeed = Random.Range(0, 2) == 0 ? 5 : -5;

		transform.localScale = new Vector3(1, Random.Range(1f, 3.5f), 1);

		transform.Rotate(Vector3.forward , Random.Range(0f, 180f));

		darklightSprite.color = Color.white;
	}

	void FixedUpdate()
	{
		transform.Rotate(Vector3.forward, currentSpeed);
		// Moves 1% of the remaining gap each physics step: from 0 toward 5 it gives 0.05, then
		// about 0.0995, approaching 5 without reaching it.
		currentSpeed = Mathf.Lerp(currentSpeed, finalSpeed, 0.01f);
	}
}
