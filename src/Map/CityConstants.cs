/*
 * Holds shared tuning values for the city map, buses and fines as public static fields that are
 * not read-only, so any script can read or change them at run time.
 */
using UnityEngine;

namespace Map
{
    public class CityConstants
    {
		/// <summary>
		/// Spacing in world units between route arrows; MapRouteMaker.UpdateRoutePositions steps
		/// along the route by this amount, carrying leftovers across segment boundaries.
		/// </summary>
		public static float distanceBetween2Markers = 9f;
		public static float callDistance_BusConductor = 15.0f;
		public static float busStandingPositionRatio = 0.8f;
		public static float maxDistanceToRaycastForOuterBusPositions = 5.0f;
		public static float animationSpeed = 2.0f;
		public static float busStoppingSpeedSquare = 10000;
		public static float busStandDistanceError = 10.0f;

		//Fine Section:
		public static int illegalSignalCrossingChallanAmount = 10;
		public static string illegalSignalCrossingChallanMessage = "traffic signal violation";
		public static int accidentFineAmount = 10;
		public static string accidentDisplayMessage = "bumped";
		public static int brakeFailPenalty = 10;
		public static string brakeFailMessage = "Hard Brakes. Watch out your speed";
		public static int cityBusFare = 200;

		/// <summary>
		/// A single space, not an empty string.
		/// </summary>
		public static string welcomeMessage=" ";
			
        /// <summary>
        /// Fourteen entries, every one holding the same sentence.
        /// </summary>
        public static string[] tutorialTexts = new string[] { "Route will be mentioned in the next build.", "Route will be mentioned in the next build.", "Route will be mentioned in the next build.",
					"Route will be mentioned in the next build.", "Route will be mentioned in the next build.", "Route will be mentioned in the next build.",
							"Route will be mentioned in the next build.",  "Route will be mentioned in the next build.",  "Route will be mentioned in the next build.",  
							"Route will be mentioned in the next build.",  "Route will be mentioned in the next build.",  "Route will be mentioned in the next build.",
							"Route will be mentioned in the next build.",  "Route will be mentioned in the next build.", };
     
    }
}
