/*
 * Waits for the attached particle system's duration, then runs the callback passed to ManualStart
 * and destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class CandyEffect : MonoBehaviour {
	System.Action OnDestory = null;

	public void ManualStart (System.Action onDestroy) {
		this.OnDestory = onDestroy;
		StartCoroutine (Delete(this.particleSystem.duration));
	}

	IEnumerator Delete(float duration) {
		yield return new WaitForSeconds(duration);

		this.OnDestory ();
		Destroy(gameObject);
	}
}
