// Stand-in for the traffic system package's AI: a small working replacement of the members this project calls.
using UnityEngine;

public class TSTrafficAI : MonoBehaviour
{
    public delegate void UpdateAIHandler(float steering, float brake, float throttle, bool isUpSideDown);
    public delegate void CarSpeedHandler(out float carSpeed);

    public event UpdateAIHandler OnUpdateAI;
    public event CarSpeedHandler UpdateCarSpeed;
    public event System.Action<bool> OnTurnLeft;
    public event System.Action<bool> OnTurnRight;

    public float cruiseSpeed = 8f;

    /// <summary>
    /// Holds cruiseSpeed straight ahead: full throttle below it, full brake above it.
    /// </summary>
    void FixedUpdate()
    {
        float speed = 0;
        if (UpdateCarSpeed != null)
        {
            UpdateCarSpeed(out speed);
        }
        if (OnUpdateAI != null)
        {
            float throttle = speed < cruiseSpeed ? 1 : 0;
            float brake = speed > cruiseSpeed ? 1 : 0;
            OnUpdateAI(0, brake, throttle, transform.up.y < 0);
        }
    }
}
