using UnityEngine;

public class CubeFall : MonoBehaviour {
	public Transform player;
	public float fallSpeed = 4f;
	// How far below the player the box goes before it is removed.
	public float removeDistance = 30f;

	void Update () {
		transform.position = transform.position + Vector3.down * fallSpeed * Time.deltaTime;
		if (transform.position.y < player.position.y - removeDistance) {
			Destroy (gameObject);
		}
	}
}
