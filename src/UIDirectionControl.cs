/*
 * Keeps the object's world rotation fixed at its parent's starting local rotation.
 */
using UnityEngine;

public class UIDirectionControl : MonoBehaviour
{
    private Quaternion m_RelativeRotation;
    public bool m_UseRelativeRotation = true;

    void Start()
    {
        // Captured once, so later turns of the parent are ignored.
        m_RelativeRotation = transform.parent.localRotation;
    }

    void Update()
    {
        if (m_UseRelativeRotation)
        {
            transform.rotation = m_RelativeRotation;
        }
    }
}
