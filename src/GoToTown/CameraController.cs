/*
 * Places the camera every frame according to the selected CameraType. In person mode it computes a
 * point behind and above the target and eases toward it. In round-view mode it circles the target
 * a few degrees at a time. In car mode it does nothing itself and leaves the work to the
 * EVP.VehicleCameraController, which ChangeCameraType turns on or off. ChangeCameraType is the
 * switch point: it also picks up the target's Rigidbody, which the person mode reads for speed.
 */
using UnityEngine;


namespace GoToTown
{	
	public class CameraController : MonoBehaviour 
	{	
		public GameObject spellFantasyPrefab; 
		public Transform targetToFollow;
		public Rigidbody targetRigidBody;
		public CameraType cameraType = CameraType.FollowPerson;

		public Vector3 centerPositionForRoundView;

		public CameraValues cameraValuesForCar;
		public CameraValues cameraValuesForPerson;
		public CameraValues cameraValuesForRoundView;
		public CameraValues cameraValuesFromPersonToCar;

		private Vector3 currentLookAtPos;


		private void Start()
		{
		}

		/// <summary>
		/// Changes the mode and target together. The target must have a Rigidbody, because
		/// UpdateCamera reads targetRigidBody.velocity with no null check.
		/// </summary>
		public void ChangeCameraType(CameraType newCameraType,Transform targetTransform)
		{
			cameraType = newCameraType;

			targetToFollow = targetTransform;
			targetRigidBody = targetToFollow.GetComponent<Rigidbody>();

			if(newCameraType == CameraType.GivingRoundView)
			{
				centerPositionForRoundView = targetTransform.position;  
			}

			if(cameraType == CameraType.FollowCar)
			{
				GetComponent<EVP.VehicleCameraController>().enabled = true;
				GetComponent<EVP.VehicleCameraController>().target = targetTransform;
			}
			else
			{
				GetComponent<EVP.VehicleCameraController>().enabled = false;	
			}
		}



		private void LateUpdate()
		{
			// LateUpdate runs after the target has moved this frame, so the camera follows the
			// target's final position for the frame.
			switch(cameraType)
			{
			case CameraType.FollowCar: break;
			case CameraType.FollowPerson: 
				UpdateCamera(cameraValuesForPerson);
				break;
			case CameraType.GivingRoundView: 
				// Refreshing the center every frame keeps the orbit on a moving target; the center
				// saved in ChangeCameraType only matters until the first frame.
				centerPositionForRoundView = targetToFollow.position; 
				RotateCamera(cameraValuesForRoundView);
				break;
			case CameraType.Idle: break;
			}
		}

		private void UpdateCamera(CameraValues cameraValues)
		{	
			if(targetToFollow == null) return;

			// The forward vector is flattened before scaling so the offset stays level. Example:
			// distance 10, height 3, forward (0,0,1) gives (0,-3,10), and after negation
			// (0,3,-10), which is behind and above.
			Vector3 direction = targetToFollow.forward;
			direction.y = 0;
			direction.Normalize();

			direction *= cameraValues.camDistanceFromTarget;
			direction.y = -cameraValues.camHeightAboveTarget;
			
			direction = -direction;

			if(UserPrefs.currentEpisode == 2)
			{
				// In episode 2 the offset uses the target's full forward and up vectors, so the
				// camera tilts along with the target instead of staying level.
				direction = -1f*targetToFollow.forward*cameraValues.camDistanceFromTarget + cameraValues.camHeightAboveTarget * targetToFollow.up;
			}

			// This is the part of the velocity that points opposite the target's forward. The
			// first 5 units are ignored and the rest is scaled by 0.2. Example: 15 becomes 10,
			// then 2, so the camera rises 2 and moves 6 farther back, and the look point drops by
			// 2.
			float speed = Vector3.Dot (targetRigidBody.velocity, -targetToFollow.forward);
			speed = Mathf.Max(0, speed - 5);
			speed = 0.2f*speed;

			direction.y += speed;
			direction += -targetToFollow.forward*speed*3;
			direction = targetToFollow.position+direction;
			
			if(UserPrefs.currentEpisode == 2)
			{
				direction.y = Mathf.Max(15, direction.y);
				
				if(direction.x > 31.5)
				{
					direction = new Vector3(32, direction.y, direction.z);
				}
				if(direction.x < -39.5)
				{
					direction = new Vector3(-41, direction.y, direction.z);
				}
			}
			
			// The factor deltaTime*damping closes part of the remaining gap each frame. If the
			// factor reaches 1, the camera snaps straight to the point.
			transform.position = Vector3.Lerp(transform.position, direction, Time.deltaTime * cameraValues.damping);
			
			currentLookAtPos = targetToFollow.position  + new Vector3(0, cameraValues.lookAtPointHeightAboveTarget - speed, 0);
			transform.LookAt(currentLookAtPos);
		}
		
		
		private void RotateCamera(CameraValues cameraValues)
		{
			Vector3 direction = centerPositionForRoundView + NextLocation(true,cameraValuesForRoundView)+
				new Vector3(0, cameraValues.camHeightAboveTarget, 0);
			transform.position = Vector3.Lerp(transform.position, direction, Time.deltaTime * cameraValues.damping);
				
			currentLookAtPos = centerPositionForRoundView + new Vector3(0, cameraValues.lookAtPointHeightAboveTarget, 0);
			transform.LookAt(currentLookAtPos);
		}
		
		
		/// <summary>
		/// Returns an offset on the XZ circle of radius camDistanceFromTarget, 5 degrees past the
		/// camera's current angle. Because the camera only lerps part way toward it, the orbit
		/// speed depends on damping.
		/// </summary>
		private Vector3 NextLocation(bool isClockwise, CameraValues cameraValues)
		{
			float posAngle = AngleFromCenter(centerPositionForRoundView);

			if (isClockwise) 
			{
				posAngle = posAngle - 5;
				posAngle = DegreeToRadian(posAngle);
				return cameraValues.camDistanceFromTarget *   new Vector3 (Mathf.Cos (posAngle), 0, Mathf.Sin (posAngle));
			} 
			else 
			{							
				posAngle = posAngle + 5;
				posAngle = DegreeToRadian(posAngle);
				return cameraValues.camDistanceFromTarget * new Vector3 (Mathf.Cos (posAngle), 0, Mathf.Sin (posAngle));
			}
		}
		
		
		private float DegreeToRadian(float degreeAngle)
		{
			return degreeAngle * Mathf.PI / 180;
		}
				
		
		
		private float AngleFromCenter(Vector3 centerPos)
		{
			Vector3 diffVect = transform.position - centerPos;
			
			// Vector2.Angle returns an unsigned 0–180 value. Negative z is mapped to 360-angle to
			// get a full 0–360 turn: for example, an offset of (0,0,-1) gives 90, which becomes
			// 270.
			float angle = Vector2.Angle (new Vector2 (1, 0), new Vector2 (diffVect.x, diffVect.z));
						
			if (diffVect.z < 0)
				return (360 - angle);
			else
				return angle;
		}
	}
}
