using UnityEngine;

namespace GoToTown
{
    /// <summary>
    /// While enabled, busts the player once its car comes within bustDistance of him.
    /// </summary>
    public class PoliceBustingBehavior : MonoBehaviour
    {
        public float bustDistance = 4f;

        void FixedUpdate()
        {
            ManagerOperations operations = ManagerOperations.instance;
            if (operations && operations.player && PoliceStation.instance
                && Vector3.Distance(transform.position, operations.player.transform.position) < bustDistance)
            {
                PoliceStation.instance.PlayerBusted();
            }
        }
    }
}
