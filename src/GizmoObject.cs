/*
 * Draws editor gizmos in GColor: a half-unit forward ray, then a cube whose world side is GSize
 * squared, because both the matrix and the cube size scale by it.
 */
using UnityEngine;

public class GizmoObject : MonoBehaviour
{
	public Color GColor = Color.white;
	public float GSize = 1f;

	void OnDrawGizmos(){
		Gizmos.color = GColor;
		Vector3 direction = transform.TransformDirection(Vector3.forward)/2;
		Gizmos.DrawRay(transform.position, direction);
		Matrix4x4 cm = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one*GSize);
		Gizmos.matrix = cm;
		Gizmos.DrawCube(Vector3.zero, Vector3.one*GSize);
	}
}
