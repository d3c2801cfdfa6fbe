// Stand-in for the on-screen steering wheel package: a small working replacement of the members this project calls.
using UnityEngine;

public class SteeringWheel : MonoBehaviour
{
    public float wheelAngle;
    public float maximumSteeringAngle = 200f;

    /// <summary>
    /// The turned angle over the largest angle, clamped to -1..1.
    /// </summary>
    public float GetInput()
    {
        return Mathf.Clamp(wheelAngle / maximumSteeringAngle, -1, 1);
    }
}
