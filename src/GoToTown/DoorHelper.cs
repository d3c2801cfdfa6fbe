/*
 * Turns the character's trigger overlaps with car doors and bikes into calls on its
 * PersonController. It counts overlapping colliders of each kind, so enter fires only on the first
 * overlap and exit only once the last one leaves, even when a car or bike has several trigger
 * colliders.
 */
using UnityEngine;

namespace GoToTown
{
	[RequireComponent(typeof(PersonController))]
	public class DoorHelper : MonoBehaviour 
	{
		private PersonController personController;
		public int carTriggerCount;
		public int bikeTriggerCount;
		
		void Start () 
		{
			personController = GetComponent<PersonController>();
		}
		
		
		
		private void OnTriggerEnter(Collider other)
		{
			if(other.gameObject.CompareTag("DriverDoor"))
			{
				carTriggerCount++;
				if(carTriggerCount == 1)
				{
					// The controller is fetched again here in case a trigger fires before Start
					// has run.
					if(personController == null)
					{
						personController = GetComponent<PersonController>();
					}
					// A door collider must sit directly under the object that holds the
					// CarController. For bikes, the tagged object itself holds the BikeController.
					personController.EnteringDoorTrigger(other.transform.parent.GetComponent<CarController>());
				}
			}
			else if(other.gameObject.CompareTag("Bike"))
			{
				bikeTriggerCount++;
				if(bikeTriggerCount == 1)
				{
					if(personController == null)
					{
						personController = GetComponent<PersonController>();
					}
					personController.RideOnMotorBike(other.transform.GetComponent<BikeController>());
				}
			}
		}
		
		
		
		private void OnTriggerExit(Collider other)
		{
			
			if(other.gameObject.CompareTag("DriverDoor"))
			{
				carTriggerCount--;
				if(carTriggerCount <= 0)
				{
					// The counter is clamped at 0, so an exit without a matching enter does not
					// leave it negative and block the next enter.
					carTriggerCount = 0;
					personController.ExitingDoorTrigger();
				}
			}
			else if(other.gameObject.CompareTag("Bike"))
			{
				bikeTriggerCount--;
				if(bikeTriggerCount <= 0)
				{
					bikeTriggerCount = 0;
					personController.ExitFromMotorBike();
				}
			}
			
			
		}
	}
}
