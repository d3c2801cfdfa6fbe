// Stand-in for the standard assets third person character: a small working replacement of the members this project calls.
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(CapsuleCollider))]
    [RequireComponent(typeof(Animator))]
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public float walkSpeed = 4f;

        /// <summary>
        /// Walks at move * walkSpeed and faces the flattened move; crouch and jump are ignored.
        /// </summary>
        public void Move(Vector3 move, bool crouch, bool jump)
        {
            GetComponent<Rigidbody>().velocity = move * walkSpeed;

            Vector3 facing = new Vector3(move.x, 0, move.z);
            if (facing.sqrMagnitude > 0)
            {
                transform.rotation = Quaternion.LookRotation(facing);
            }
        }
    }
}
