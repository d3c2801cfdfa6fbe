using UnityEngine;
using System.Collections.Generic;

namespace Map
{
    /// <summary>
    /// Parent of the map signals: keeps them by index and holds the nearest road found by
    /// MapSignal.GetDistanceFromRoads.
    /// </summary>
    public class MapSignalManager : MonoBehaviour
    {
        public static MapSignalManager instance;

        public MapRouteMaker mapRouteMaker;
        public MapSignal tempPrevMapSignal;
        public MapSignal tempNextMapSignal;
        public Dictionary<int, MapSignal> signals = new Dictionary<int, MapSignal>();

        void Awake()
        {
            instance = this;
        }

        public void RegisterSignal(int index, MapSignal signal)
        {
            signals[index] = signal;
        }
    }
}
