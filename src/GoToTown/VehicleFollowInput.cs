using UnityEngine;

namespace GoToTown
{
    /// <summary>
    /// While enabled, drives its car toward targetTransform each physics step with
    /// CarController's own steering.
    /// </summary>
    public class VehicleFollowInput : MonoBehaviour
    {
        public Transform targetTransform;

        void FixedUpdate()
        {
            if (targetTransform)
            {
                GetComponent<CarController>().TryMoveTowards(targetTransform.position);
            }
        }
    }
}
