/*
 * Bobs the object up and down on a sine wave around its starting local position.
 */
using UnityEngine;

public class WaveEffect : MonoBehaviour
{
    private Vector3 m_startPos;
    public float Magnitude = 1.5f;
    public float Frequency = 8;
	public float Offset = 0;

	void Start()
    {
        m_startPos = transform.localPosition;
    }


    void Update()
    {
		// Offset shifts the phase by Offset*Frequency radians; the default Magnitude gives y
		// between -1.5 and 1.5.
		float y = Mathf.Sin((Offset+Time.time) * Frequency) * Magnitude;
        transform.localPosition = m_startPos + new Vector3(0, y, 0);
    }
}
