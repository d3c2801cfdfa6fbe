/*
 * Each frame turns this object to face away from target, offset by position.
 */
using UnityEngine;

public class RearLookAt : MonoBehaviour
{
public Transform target;
public Vector3 position;

	void Update ()
	{
		Vector3 dir =transform.localPosition - target.localPosition;
		Quaternion headRot =Quaternion.LookRotation(dir+position);
		transform.localRotation =headRot;
	}
}
