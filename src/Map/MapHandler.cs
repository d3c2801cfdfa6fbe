/*
 * Drives the in-game map. MapBusIndicator keeps an icon over the player, and MapHandler switches
 * between a small and a large set of view objects. MapRouteMaker turns a polyline of positions
 * into evenly spaced arrow markers from a pool of 100 and registers itself with
 * MapSignalManager.instance in Start. MapSignal objects form a graph of road junctions: each
 * registers with the MapSignalManager on its parent under an index parsed from its name, and 1.5
 * seconds later adds itself to its neighbours' lists. GetDistanceFromRoads writes the nearest
 * road's endpoints into the manager's temp fields, and FindPath does a depth-limited search over
 * the graph.
 */
using UnityEngine;

using System.Collections.Generic;

namespace Map
{
    /// <summary>
    /// Keeps this map icon over the player at a fixed height, turned to the player's heading with
    /// the vertical part removed.
    /// </summary>
    public class MapBusIndicator : MonoBehaviour 
    {
        private Vector3 myPos;

		private Vector3 myForward;

        private Transform targetTransform;
        
        public float busIndicatorHeight;

		public Transform playerIndicator;

        void Start()
        {
            myPos = transform.position;
            myForward = transform.forward;
        }
                
		/// <summary>
		/// Runs in LateUpdate, so it reads the player's transform after the frame's Update calls.
		/// On a frame with no target it only fetches the player from
		/// GoToTown.ManagerOperations.instance and returns, so following starts on the next frame.
		/// </summary>
		void LateUpdate()
        {
			if (targetTransform == null)
		{
			targetTransform=(GoToTown.ManagerOperations.instance.player).transform; 
			return;
		}
            myPos = targetTransform.position;
            myPos.y = busIndicatorHeight;
            myForward = targetTransform.forward;
            // Zeroing y limits the icon's rotation to the vertical axis.
            myForward.y = 0;
            transform.position = myPos;
            transform.rotation = Quaternion.LookRotation(myForward);
        }
    }

    /// <summary>
    /// Switches between two sets of objects, the small and the large map view. The static instance
    /// field gives access to the most recently enabled handler.
    /// </summary>
    public class MapHandler : MonoBehaviour
    {
        public GameObject[] reqSmallView;
        public GameObject[] reqLargeView;
        
        private bool isLargeView;

        /// <summary>
        /// Set in OnEnable and cleared in OnDisable, so callers see null while the map is disabled.
        /// </summary>
        public static MapHandler instance;
        
        void OnEnable()
        {
            instance = this;
        }

        void OnDisable()
        {
            instance = null;
        }
        
        /// <summary>
        /// Starts in the small view.
        /// </summary>
        void Start()
        {
            isLargeView = false;
            UpdateMap();
        }

        public void SwitchMap()
        {
            isLargeView = !isLargeView;
            UpdateMap();
        }
        
        /// <summary>
        /// Each branch sets the small set first and the large set second. So an object listed in
        /// both arrays ends up active in the large view and inactive in the small view.
        /// </summary>
        void UpdateMap()
        {
            if (isLargeView)
            {
                for (int i = 0; i < reqSmallView.Length; i++)
                {
                    reqSmallView[i].SetActive(false);
                }
                for (int i = 0; i < reqLargeView.Length; i++)
                {
                    reqLargeView[i].SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < reqSmallView.Length; i++)
                {
                    reqSmallView[i].SetActive(true);
                }
                for (int i = 0; i < reqLargeView.Length; i++)
                {
                    reqLargeView[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Draws a route on the map as a trail of arrow markers lifted to markerHeight, reusing a fixed
    /// pool of instances instead of creating markers per route.
    /// </summary>
    public class MapRouteMaker : MonoBehaviour
    {
        public float markerHeight = 500f;
        public Transform[] routeMarkers;
        /// <summary>
        /// Pool size. Start sets it to 100 and also replaces any routeMarkers assigned in the
        /// Inspector.
        /// </summary>
        private int routeMarkersLength;

        private List<Vector3> routePositions = new List<Vector3>();

        
        /// <summary>
        /// Before Start runs, routeMarkersLength is 0, so this does nothing.
        /// </summary>
        public void HideMarkers()
        {
            for (int i = 0; i < routeMarkersLength; i++)
            {
                routeMarkers[i].gameObject.SetActive(false);
            }
        }
        
        /// <summary>
        /// Builds the pool of inactive markers, then hands this instance to
        /// MapSignalManager.instance, which must already be set.
        /// </summary>
        void Start()
        {
            routeMarkersLength = 100;
            routeMarkers = new Transform[routeMarkersLength];
            for (int i = 0; i < routeMarkersLength; i++)
            {
                routeMarkers[i] = InstantiateRoutemarker().transform;
            }
            MapSignalManager.instance.mapRouteMaker = this;
        }

        /// <summary>
        /// The order matters: positions are resampled first, then markers are placed, and only then
        /// rotated, because rotation reads the position of each following marker.
        /// </summary>
        public void UpdateRoute(Vector3[] newPositions)
        {
            UpdateRoutePositions(newPositions);
            CreateRoute();
            UpdateRotation();
        }


        /// <summary>
        /// Resamples the polyline into points spaced evenly along its whole length, not per
        /// segment. curLength carries the leftover distance into the next segment. With spacing 9
        /// and segments of 10 and 20, points fall at 0 and 9 on the first; curLength then becomes
        /// 8, so points fall at 8 and 17 on the second, 18 and 27 overall. The final endpoint is
        /// added only if it lands on a spacing step.
        /// </summary>
        private void UpdateRoutePositions(Vector3[] newPositions)
        {
            routePositions.Clear();
            bool shouldContinue = true;
            // Starts at the second point because each pass measures from the previous one. It
            // needs at least two points, since index 1 is read before the length check.
            int i = 1;
            int length = newPositions.Length;
            for (int j = 0; j < length; j++)
            {
                // Writes into the caller's array itself, so the caller's positions also end up at
                // markerHeight.
                newPositions[j].y = markerHeight;
            }
			float curLength = 0f;
			float segmentLength = 0f;
            while (shouldContinue)
            {
                segmentLength = Vector3.Distance(newPositions[i], newPositions[i - 1]);
                Ray bettweenThese = new Ray(newPositions[i - 1], newPositions[i] - newPositions[i - 1]);
                while (curLength < segmentLength)
                {
                    routePositions.Add(bettweenThese.GetPoint(curLength));
                    curLength += CityConstants.distanceBetween2Markers;
                }
                curLength -= segmentLength;
                i++;
                if (i >= length)
                {
                    shouldContinue = false;
                }
            }
        }


        void CreateRoute()
        {
            for (int i = 0; i < routePositions.Count; i++)
            {
                // Points beyond the pool size are dropped. The error is logged and the method
                // returns before the hiding loop; in that case every marker is already in use, so
                // none needs hiding.
                if (i < routeMarkersLength)
                {
                    if (!routeMarkers[i].gameObject.activeSelf)
                    {
                        routeMarkers[i].gameObject.SetActive(true);
                    }
                    routeMarkers[i].position = routePositions[i];
                }
                else
                {
                    DebugNew.LogError("MapRouteMarker.CreateRoute() only printed " + routeMarkersLength.ToString() + " / " + routePositions.Count.ToString());
                    return;
                }

            }
            // Deactivates markers left over from a longer previous route.
            for (int i = routePositions.Count; i < routeMarkersLength; i++)
            {
                if (routeMarkers[i].gameObject.activeSelf)
                {
                    routeMarkers[i].gameObject.SetActive(false);
                }
            }
        }



        /// <summary>
        /// Points each marker at the next one. The last marker copies its predecessor's rotation,
        /// and a route with a single point hides its only marker.
        /// </summary>
        void UpdateRotation()
        {

            for (int i = 0; i < routePositions.Count; i++)
            {
                if (i < routeMarkersLength)
                {
                    if (i == routePositions.Count - 1)
                    {
                        if (i == 0)
                        {
                            routeMarkers[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            routeMarkers[i].rotation = routeMarkers[i - 1].rotation;
                        }
                    }
                    else
                    {
                        if (i + 1 < routeMarkers.Length)
                        {
                            routeMarkers[i].rotation = Quaternion.LookRotation(routeMarkers[i + 1].position - routeMarkers[i].position);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the prefab from the Resources path Map/Map_Arrow, spawns it hidden and parents it
        /// under this object.
        /// </summary>
        GameObject InstantiateRoutemarker()
        {
            GameObject routeMarker = Instantiate(Resources.Load("Map/Map_Arrow")) as GameObject;
            routeMarker.SetActive(false);
            routeMarker.transform.SetParent(transform);
            return routeMarker;
        }
    }

    /// <summary>
    /// A node in the map's road graph. leadsToSignals lists the connected signals, and each link is
    /// treated as a straight road segment between the two positions.
    /// </summary>
    public class MapSignal : MonoBehaviour
    {
        public List<MapSignal> leadsToSignals;

        public int signalIndex;

        public Vector2 signalPos;

        MapSignalManager mapSignalManager;

        void Start()
        {
            signalPos = new Vector2(transform.position.x, transform.position.z);
            // Takes the text between the first "(" and the following ")", so a name like "Signal
            // (12)" gives 12. A name without that part throws.
            signalIndex = int.Parse(gameObject.name.Split(new string[] { "(", ")" }, System.StringSplitOptions.None)[1]);
            // Assumes the parent object holds the MapSignalManager.
            mapSignalManager = transform.parent.GetComponent<MapSignalManager>();
            mapSignalManager.RegisterSignal(signalIndex, this);
            Invoke("CheckNeighbour", 1.5f);
        }


        /// <summary>
        /// Measures each road A-B against point P with the detour |A-P| + |B-P| - |A-B|, which is 0
        /// when P lies on the segment and grows as P moves away. For example, A=(0,0) and B=(10,0)
        /// give 0 for P=(5,0) and about 6.18 for P=(0,5). When a road beats nearestDistance, its
        /// endpoints go to the manager's temp fields. The method returns the new minimum, or the
        /// passed-in value if no road was closer, so calls over many signals can carry it along.
        /// </summary>
        public float GetDistanceFromRoads(Vector2 targetPos, Vector2 targetDir, float nearestDistance)
        {
            float distance = 0f;
            for (int i = 0; i < leadsToSignals.Count; i++)
            {
                distance = Vector2.Distance(signalPos, targetPos) + Vector2.Distance(leadsToSignals[i].signalPos, targetPos) - Vector2.Distance(signalPos, leadsToSignals[i].signalPos);
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    // The Vector2 arguments convert to Vector3 with z = 0, so this is the 2D dot
                    // product. A positive value means targetDir points from this signal toward the
                    // neighbour, making the neighbour "next".
                    if (Vector3.Dot(targetDir, leadsToSignals[i].signalPos - signalPos) > 0)
                    {
                        mapSignalManager.tempPrevMapSignal = this;
                        mapSignalManager.tempNextMapSignal = leadsToSignals[i];
                    }
                    else
                    {
                        mapSignalManager.tempPrevMapSignal = leadsToSignals[i];
                        mapSignalManager.tempNextMapSignal = this;
                    }
                }
            }
            return nearestDistance;
        }

        /// <summary>
        /// Depth-limited depth-first search that fills oldPath from the back. The starting signal
        /// goes in slot allowedHops-1 and each deeper signal one slot lower. For example, with 3
        /// hops and the path 4, 7, 9 to signal 9, oldPath becomes [9,7,4]. Signals already in
        /// oldPath are skipped; unused slots are expected to hold -1, and any other leftover value
        /// counts as visited.
        /// </summary>
        public bool FindPath(int toSignalIndex, int allowedHops, ref int[] oldPath)
        {
            allowedHops--;
            if (allowedHops < 0)
            {
                return false;
            }
            oldPath[allowedHops] = signalIndex;
            if (signalIndex == toSignalIndex)
            {
                return true;
            }
            bool newElementIndicator_flag = false;
            for (int i = 0; i < leadsToSignals.Count; i++)
            {
                newElementIndicator_flag = false;
                for (int j = 0; j < oldPath.Length; j++)
                {
                    if (oldPath[j] == leadsToSignals[i].signalIndex)
                    {
                        newElementIndicator_flag = true;
                    }
                }
                if (!newElementIndicator_flag)
                {
                    if (leadsToSignals[i].FindPath(toSignalIndex, allowedHops, ref oldPath))
                    {
                        return true;
                    }
                    else
                    {
                        // After a failed branch, resets every slot below this level to -1. This
                        // wipes what the branch wrote while keeping this signal and its ancestors.
                        for (int j = 0; j < allowedHops; j++)
                        {
                            oldPath[j] = -1;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// In the editor, draws this signal as a yellow sphere of radius 3 and a magenta line to
        /// each linked signal.
        /// </summary>
        void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, 3.0f);
            if (leadsToSignals.Count > 0)
            {
                foreach (MapSignal item in leadsToSignals)
                {
                    Gizmos.color = Color.magenta;
                    Gizmos.DrawLine(transform.position, item.transform.position);
                }
            }
        }
        /// <summary>
        /// Makes links two-way. For each neighbour that does not already list this signal, this
        /// signal is added to that neighbour's list. Once every signal has run this, each link
        /// exists in both directions.
        /// </summary>
        void CheckNeighbour()
        {
            bool newSignal_flag = false;
            if (leadsToSignals.Count > 0)
            {
                for (int i = 0; i < leadsToSignals.Count; i++)
                {
                    if (leadsToSignals[i].leadsToSignals.Count > 0)
                    {
                        newSignal_flag = true;
                        for (int j = 0; j < leadsToSignals[i].leadsToSignals.Count; j++)
                        {
                            if (leadsToSignals[i].leadsToSignals[j].gameObject.GetInstanceID() == gameObject.GetInstanceID())
                            {
                                newSignal_flag = false;
                            }
                        }
                        if (newSignal_flag)
                        {
                            newSignal_flag = false;
                            leadsToSignals[i].leadsToSignals.Add(GetComponent<MapSignal>());
                        }
                    }
                    else
                    {
                        leadsToSignals[i].leadsToSignals.Add(GetComponent<MapSignal>());
                    }
                }
            }
        }

        

    }
}
