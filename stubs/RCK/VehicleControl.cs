// Stand-in for the RCK vehicle physics kit: a small working replacement of the members this project calls.
using UnityEngine;

public class VehicleControl : MonoBehaviour
{
    public float accelFwd;
    public float accelBack;
    public float steerAmount;

    void FixedUpdate()
    {
        // This kit takes no brake input.
        StubVehicleDrive.Step(this, steerAmount, accelFwd + accelBack, 0);
    }
}
