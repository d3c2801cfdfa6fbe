// Stand-in for the EVP vehicle physics package: a small working replacement of the members this project calls.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float steerInput;
        public float throttleInput;
        public float brakeInput;
        public float handbrakeInput;

        void FixedUpdate()
        {
            StubVehicleDrive.Step(this, steerInput, throttleInput, brakeInput + handbrakeInput);
        }
    }
}
