/*
 * Keeps this object at a fixed world-space offset from the target, measured once at Start and
 * reapplied after each frame's movement, ignoring the target's rotation.
 */
using LanroBex.EditorTools;
using UnityEngine;

public class FireFollower : MonoBehaviour
{
    public Transform target;

    private Vector3 localOffset;

    void Start()
    {
        if (target != null)
        {
            localOffset = transform.position - target.position;
        }
    }

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position + localOffset;
        }
    }
}
