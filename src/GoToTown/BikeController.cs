namespace GoToTown
{
    /// <summary>
    /// A CarController for bikes, whose callers pass the handbrake as a bool.
    /// </summary>
    public class BikeController : CarController
    {
        public void SetVehicleControllerControls(float steerInput, float throttleInput, float brakeInput, bool handbrake)
        {
            SetVehicleControllerControls(steerInput, throttleInput, brakeInput, handbrake ? 1 : 0);
        }

        /// <summary>
        /// A bike goes back to its own tag, by which DoorHelper selects it.
        /// </summary>
        public new void AssignITSTag()
        {
            AssignTag("Bike");
        }
    }
}
