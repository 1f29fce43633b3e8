/*
 * Destroys a one-shot effect after the length of the animator state that is playing on layer 0 at
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleEffectController : MonoBehaviour {

	void Start () {
		Animator anim                        = GetComponent<Animator> ();
		AnimatorStateInfo currentBaseState   = anim.GetCurrentAnimatorStateInfo (0);
		float animLength = currentBaseState.length;
		StartCoroutine (Die(animLength));
	}

	IEnumerator Die(float animLength) {
		yield return new WaitForSeconds (animLength);
		Destroy (gameObject);
	}
}
