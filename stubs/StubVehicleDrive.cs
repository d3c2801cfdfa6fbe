// Stand-in helper shared by the EVP and RCK vehicle stand-ins: the plain driving math both use.
using UnityEngine;

internal static class StubVehicleDrive
{
    private const float Acceleration = 8f;
    private const float TopSpeed = 20f;
    private const float BrakeDeceleration = 15f;
    private const float TurnRate = 12f;

    /// <summary>
    /// One physics step: throttle (negative for reverse) changes the speed along the car's forward,
    /// kept within TopSpeed either way, brake pulls it toward 0, and steer turns the car about its
    /// up axis in proportion to speed. The velocity is kept along the new forward. Does nothing
    /// without a Rigidbody or while it is kinematic.
    /// </summary>
    public static void Step(Component car, float steer, float throttle, float brake)
    {
        Rigidbody body = car.GetComponent<Rigidbody>();
        if (body == null || body.isKinematic) return;

        Transform t = car.transform;
        float dt = Time.deltaTime;
        float speed = Vector3.Dot(body.velocity, t.forward) + throttle * Acceleration * dt;
        speed = Mathf.Clamp(speed, -TopSpeed, TopSpeed);
        speed = Mathf.MoveTowards(speed, 0, brake * BrakeDeceleration * dt);

        t.rotation = t.rotation * Quaternion.Euler(0, steer * TurnRate * speed * dt, 0);
        body.velocity = t.forward * speed;
    }
}
