using UnityEngine;

/// <summary>
/// Once a target is set, faces it in LateUpdate each frame.
/// </summary>
public class LookAtTarget : MonoBehaviour
{
    private Transform target;

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    void LateUpdate()
    {
        if (target)
        {
            transform.LookAt(target.position);
        }
    }
}
