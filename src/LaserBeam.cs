/*
 * Each frame, stretches a two-point line from the object along its forward axis to the first
 * collider a physics ray hits, or far ahead when nothing is hit.
 */
using UnityEngine;

[RequireComponent (typeof (LineRenderer))]
public class LaserBeam : MonoBehaviour {

	private LineRenderer lineRenderer;
	private int length;
	private Vector3[] position;

	public float laserWidth = 1.0f;
	public float maxLength = 50.0f;
	public Color color = Color.red;

	// Use this for initialization
	void Start () {
		lineRenderer = GetComponent<LineRenderer> ();
		// Local-space points mean (0, 0, d) lies d units straight ahead of the object, so only
		// point 1 needs updating per frame.
		lineRenderer.useWorldSpace = false;
		lineRenderer.positionCount = 2;
		lineRenderer.startWidth = laserWidth;
		lineRenderer.endWidth = laserWidth;
		lineRenderer.material = new Material (Shader.Find ("Particles/Additive"));
		lineRenderer.startColor = color;
		lineRenderer.endColor = color;
	}

	// Update is called once per frame
	void Update () {
		RenderLaser ();
	}

	void RenderLaser() {
		RaycastHit hit;
		Physics.Raycast (transform.position, transform.forward, out hit);
		if (hit.collider) {
			lineRenderer.SetPosition (1, new Vector3 (0, 0, hit.distance));
		} else {
			lineRenderer.SetPosition (1, new Vector3 (0, 0, 5000));
		}
	}
}
