/*
 * An empty component with no fields or methods; it adds nothing to its object.
 */
using UnityEngine;

public class CarWaypoints : MonoBehaviour
{
}
