// Stand-in for the EVP vehicle physics package's camera: a small working replacement of the members this project calls.
using UnityEngine;

namespace EVP
{
    public class VehicleCameraController : MonoBehaviour
    {
        [System.Serializable]
        public class SmoothFollowSettings
        {
            public float distance = 6.5f;
            public float height = 3.0f;
            public float rotationDamping = 2.0f;
        }

        public Transform target;
        public SmoothFollowSettings smoothFollow = new SmoothFollowSettings();

        /// <summary>
        /// The camera's yaw turns toward the target's yaw by rotationDamping * deltaTime of the
        /// gap; the camera then sits distance behind along that yaw and height above the target.
        /// </summary>
        void LateUpdate()
        {
            if (target == null) return;

            Quaternion currentYaw = Quaternion.Euler(0, transform.eulerAngles.y, 0);
            Quaternion targetYaw = Quaternion.Euler(0, target.eulerAngles.y, 0);
            Quaternion yaw = Quaternion.Lerp(currentYaw, targetYaw, smoothFollow.rotationDamping * Time.deltaTime);

            transform.position = target.position + yaw * new Vector3(0, smoothFollow.height, -smoothFollow.distance);
            transform.LookAt(target.position);
        }
    }
}
