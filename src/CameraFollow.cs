using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public Transform target;
	public Vector3 offset;
	// Set by LevelStart when it has parented the camera to the runner; the camera is then left alone.
	public bool cameraBehindPlayer;

	// LateUpdate, so the runner has already moved in this frame.
	void LateUpdate () {
		if (!cameraBehindPlayer) {
			transform.position = target.position + offset;
		}
	}
}
