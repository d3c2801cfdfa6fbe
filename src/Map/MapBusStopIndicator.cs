/*
 * Keeps a pool of ten marker objects, created in Start as hidden children, and each frame places
 * one over each registered vehicle transform in list order. Other code registers and removes
 * vehicles, reaching the component through the static instance that is set while it is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Map
{
    /// <summary>
    /// Shows markers on the map above tracked police vehicles.
    /// </summary>
    public class MapBusStopIndicator : MonoBehaviour
    {
        public GameObject indicatorPrefab;
        /// <summary>
        /// Adding rejects duplicates, so each transform holds one slot, and its list index decides
        /// which marker follows it.
        /// </summary>
        private List<Transform> indicationVehicles = new List<Transform>();
        private GameObject[] indicators;

        public static MapBusStopIndicator instance;

        // Use this for initialization
        void Start()
        {
            // The pool size of ten must match the loop bound in Update; an eleventh or later
            // tracked vehicle gets no marker.
            indicators = new GameObject[10];
            for (int i = 0; i < 10; i++)
            {
                indicators[i] = Instantiate(indicatorPrefab);
                indicators[i].transform.SetParent(transform);
                indicators[i].SetActive(false);
            }
        }
    
        public void AddPoliceVehicleIndicator(Transform vehicleTransform)
        {
            if (indicationVehicles.Contains(vehicleTransform))
                return;
            indicationVehicles.Add(vehicleTransform);
        }

        public void RemovePoliceVehicleIndicator(Transform vehicleTransform)
        {
            indicationVehicles.Remove(vehicleTransform);
        }

        // Update is called once per frame
        void Update()
        {
            int j = indicationVehicles.Count;

            for (int i = 0; i < 10; i++)
            {
                if (i < j)
                {
                    // Checking activeSelf first skips calling SetActive each frame on markers
                    // already in the right state.
                    if (indicators[i].activeSelf == false)
                        indicators[i].SetActive(true);
                    // Height is fixed at 520 while x and z follow the vehicle; a vehicle at (30,
                    // 2, -8) puts its marker at (30, 520, -8).
                    indicators[i].transform.position = new Vector3(indicationVehicles[i].transform.position.x, 520f, indicationVehicles[i].transform.position.z);
                }
                else
                {
                    if (indicators[i].activeSelf == true)
                        indicators[i].SetActive(false);
                }
            }
        }

        void OnEnable()
        {
            instance = this;
        }
        
        void OnDisable()
        {
            // Clearing on disable means callers see null while no component is enabled.
            instance = null;
        }
    }
}
