/*
 * Jitters the object each frame around its starting local position.
 */
using UnityEngine;

public class ShakeEffect : MonoBehaviour
{
    private Vector3 m_startPos;
    public float Magnitude = .5f;

    void Start()
    {
        m_startPos = transform.localPosition;
    }

   
    void Update()
    {
        // With Magnitude 0.5, each axis offset falls between -0.5 and 0.5; z stays fixed.
        float x = Random.Range(-Magnitude, Magnitude);
        float y = Random.Range(-Magnitude, Magnitude);
        transform.localPosition = m_startPos + new Vector3(x, y, 0);
    }
}
