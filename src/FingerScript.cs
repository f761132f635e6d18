/*
 * Moves a hint finger back and forth without end. Each leg lerps the local position between its
 * starting point and a point Range units along transform.up over one second, then reverses. Each
 * enable restarts the motion from the bottom.
 */
using UnityEngine;
using System.Collections;

public class FingerScript : MonoBehaviour {

	Vector3 StartPos;
	public float Range = 20;

	void Start () {
		StartPos = this.transform.localPosition;
	}

	void OnEnable () {
		StartCoroutine (MoveFinger());
	}

	IEnumerator MoveFinger () {

		// OnEnable runs before Start on the first activation, so waiting one frame lets Start
		// record StartPos first.
		yield return null;

		var bottomPos = StartPos;
		var topPos = StartPos + this.transform.up * Range;

		var startTime = Time.time;
		var normalize = 0.0f;
		var speed = 1.0f;

		this.transform.localPosition = bottomPos;

		while (true) {
			normalize = 0.0f;
			startTime = Time.time;
			while (normalize < 1.0f) {
				normalize = ( ( Time.time - startTime ) / speed );
				// Clamping to 1 makes the last frame of each leg land exactly on the endpoint
				// before the direction flips.
				normalize = normalize > 1 ? 1 : normalize;
				this.transform.localPosition = Vector3.Lerp (bottomPos, topPos, normalize);
				yield return true;
			}

			normalize = 0.0f;
			startTime = Time.time;
			while (normalize < 1.0f) {
				normalize = ( ( Time.time - startTime ) / speed );
				normalize = normalize > 1 ? 1 : normalize;
				this.transform.localPosition = Vector3.Lerp (topPos, bottomPos, normalize);
				yield return true;
			}
		}
	}
}
