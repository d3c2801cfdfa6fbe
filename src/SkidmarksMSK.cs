/*
 * Builds a single mesh of tyre marks from a ring buffer of maxMarks sections. Callers pass each
 * new contact point to AddSkidMark with the index it returned last time, or -1 to start a new
 * trail. Each linked pair becomes a quad whose alpha is the mark's intensity. LateUpdate rebuilds
 * the whole mesh on any frame after a mark was added. Start moves the object to the origin, so
 * world-space mark positions line up with the local mesh vertices.
 */
using UnityEngine;

public class SkidmarksMSK : MonoBehaviour {

	public int maxMarks = 1024;
	public float markWidth = 0.275f;
	public float groundOffset = 0.02f;

	public float minDistance = 0.1f;

	int indexShift = 0;

	class markSection {
		public Vector3 pos = Vector3.zero;
		public Vector3 normal = Vector3.zero;
		public Vector4 tangent = Vector4.zero;

		public Vector3 posl = Vector3.zero;
		public Vector3 posr = Vector3.zero;

		public float intensity = 0;
		public int lastIndex = 0;
	}

	int numMarks = 0;
	markSection[] skidmarks;

	bool updated = false;
	public bool skidmake = false;

	void Start (){
		if (transform.position != new Vector3 (0f, 0f, 0f)) {
			transform.position = new Vector3 (0f, 0f, 0f);
		}
	}

	void Awake () {
		skidmarks = new markSection[maxMarks];
		for (int i = 0; i < maxMarks; i++){
			skidmarks[i]= new markSection();
		}
		
		if (GetComponent<MeshFilter> ().mesh == null) 
			GetComponent<MeshFilter> ().mesh = new Mesh ();
	}

	/// <summary>
	/// Stores the mark in slot numMarks % maxMarks, overwriting the oldest once the buffer wraps.
	/// It returns the running index, not the slot, for the caller's next call. Intensity is clamped
	/// to at most 1; a negative value adds nothing and returns -1.
	/// </summary>
	public int AddSkidMark (Vector3 pos,Vector3 normal,float intensity,int lastIndex) {
		if (intensity > 1)
			intensity = 1;
		if (intensity < 0)
			return -1;
		markSection curr = skidmarks[numMarks%maxMarks];
		
		curr.pos = pos + normal*groundOffset;
		curr.normal = normal;
		curr.intensity = intensity;
		curr.lastIndex =lastIndex;
		
		if (!(lastIndex == -1)) {
			markSection last = skidmarks[lastIndex%maxMarks];
			Vector3 dir = curr.pos-last.pos;
			// The offset is perpendicular to both the direction of travel and the surface normal.
			// Half of markWidth on each side gives a strip markWidth wide.
			Vector3 cross = Vector3.Cross(dir,normal).normalized;
			curr.posl = curr.pos + cross*markWidth*0.5f;
			curr.posr = curr.pos - cross*markWidth*0.5f;
			curr.tangent = new Vector4(cross.x,cross.y,cross.z,1);


			// The first mark of a trail has no edges of its own, so it takes its tangent and edge
			// points from this second mark.
			if (last.lastIndex == -1)
			{
				last.tangent = curr.tangent;
				last.posl = curr.pos + cross*markWidth*0.5f;
				last.posr = curr.pos - cross*markWidth*0.5f;
			}
		}
		numMarks++;
		
		updated = true;
		
		return numMarks-1;
	}
	
	void LateUpdate () {
		// Only on the first run does every WheelCollider in the scene get a WheelSkidmarks
		// component. skidmake stops repeats, but the search itself still runs every frame.
		WheelCollider[] wheelColliders = FindObjectsOfType(typeof(WheelCollider)) as WheelCollider[];
		foreach (WheelCollider collider in wheelColliders)
		{
			if(skidmake==false)
       		{collider.gameObject. AddComponent <WheelSkidmarks>();}
		}
		skidmake = true;
		
		if (!updated)
			return;
		
		updated = false;
		
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();

		int numV = 0;
		// The first pass counts drawable segments: marks linked to an index newer than numMarks -
		// maxMarks, meaning not yet overwritten. With maxMarks 1024 and numMarks 1500, a link to
		// 470 is dropped and a link to 480 is kept.
		for (int i=0; i<numMarks && i < maxMarks; i++)
		{
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks-maxMarks)
				numV++;
		}

		Vector3[] vertices = new Vector3[numV*4];
		Vector3[] normals = new Vector3[numV*4];
		Vector4[] tangents = new Vector4[numV*4];
		Color[] colors = new Color[numV*4];
		Vector2[] uv = new Vector2[numV*4];
		int[] triangles = new int[numV*6];

		numV = 0;
		for (int i=0; i<numMarks && i < maxMarks; i++) {
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks-maxMarks) {
				markSection curr = skidmarks[i];
				markSection last = skidmarks[curr.lastIndex%maxMarks];
				vertices [numV*4] =last.posl;
				vertices [numV*4+1] = last.posr;
				vertices [numV*4+2] = curr.posl;
				vertices [numV*4+3] = curr.posr;

				normals [numV*4] = last.normal;
				normals [numV*4+1] = last.normal;
				normals [numV*4+2] = curr.normal;
				normals [numV*4+3] = curr.normal;

				tangents[numV*4] = last.tangent;
				tangents[numV*4+1] = last.tangent;
				tangents[numV*4+2] = curr.tangent;
				tangents[numV*4+3] = curr.tangent;

				// Only alpha carries intensity; RGB stays black.
				colors [numV*4] = new Color (0, 0, 0, last.intensity);
				colors [numV*4+1] = new Color (0, 0, 0, last.intensity);
				colors [numV*4+2] = new Color (0, 0, 0, curr.intensity);
				colors [numV*4+3] = new Color (0, 0, 0, curr.intensity);

				uv [numV*4] = new Vector2 (0, 0);
				uv [numV*4+1] = new Vector2 (1, 0);
				uv [numV*4+2] = new Vector2 (0, 1);
				uv [numV*4+3] = new Vector2 (1, 1);

				// Two triangles per segment over last-left, last-right, curr-left and curr-right.
				// Slots 1 and 2 are written swapped to set the winding order.
				triangles [numV*6+0] = numV*4+0;
				triangles [numV*6+2] = numV*4+1;
				triangles [numV*6+1] = numV*4+2;

				triangles [numV*6+3] = numV*4+2;
				triangles [numV*6+5] = numV*4+1;
				triangles [numV*6+4] = numV*4+3;
				
				numV++;
			}
		}


	

		// Vertices are assigned before triangles because Unity checks triangle indices against the
		// current vertex count.
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.tangents = tangents;
		mesh.triangles = triangles;
		mesh.colors = colors;
		mesh.uv = uv;
	}

}
