using UnityEngine;

namespace GoToTown
{
    /// <summary>
    /// Its light objects show while this is enabled and hide when it is disabled.
    /// </summary>
    public class PoliceLights : MonoBehaviour
    {
        public GameObject[] lights = new GameObject[0];

        void OnEnable()
        {
            SetLights(true);
        }

        void OnDisable()
        {
            SetLights(false);
        }

        private void SetLights(bool show)
        {
            foreach (GameObject lightObject in lights)
            {
                if (lightObject)
                {
                    lightObject.SetActive(show);
                }
            }
        }
    }
}
