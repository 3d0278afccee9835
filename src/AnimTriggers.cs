/*
 * Sets the Animator's JumpDown flag while this object overlaps a collider whose object is named
 * JumpTrigger.
 */
using UnityEngine;

public class AnimTriggers : MonoBehaviour
{
	private Animator animator;
	// Use this for initialization
	void Start () {
		animator = this.gameObject.GetComponent<Animator>();
	}
	void OnTriggerEnter(Collider col) {
		// Matches by object name, so renamed triggers stop working.
		if (col.gameObject.name == "JumpTrigger") {
			animator.SetBool("JumpDown", true);
		}
	}
	void OnTriggerExit(Collider col) {
		if (col.gameObject.name == "JumpTrigger") {
			animator.SetBool("JumpDown", false);
		}
	}
}
