namespace GoToTown
{
    public enum PersonMode { FreeWalk, Drive, WalkTowardsCar, Busy }

    public enum ControlType { Car, Person }

    public enum CameraType { FollowPerson, FollowCar, GivingRoundView, Idle }

    /// <summary>Which vehicle physics kit a CarController drives.</summary>
    public enum PhysType { EVP, RCK }

    /// <summary>How CameraController places the camera for one camera type.</summary>
    [System.Serializable]
    public class CameraValues
    {
        public float camDistanceFromTarget;
        public float camHeightAboveTarget;
        public float damping;
        public float lookAtPointHeightAboveTarget;
    }
}
