/*
 * Draws the shared mesh's normals as short gizmo rays from each vertex in object space, each
 * tinted by that vertex's direction from the origin.
 */
using UnityEngine;

public class ShowWorldNormals : MonoBehaviour
{
	
	private void Start ()
	{
	
	}
	
	// Update is called once per frame
	private void Update ()
	{
	
	}

	void OnDrawGizmos() {
		Gizmos.matrix = transform.localToWorldMatrix;
	    Mesh mesh = transform.GetComponent<MeshFilter>().sharedMesh;
		if (mesh)
		{
			Vector3[] vertices = mesh.vertices;
			Vector3[] normals = mesh.normals;
			if (vertices.Length > 0 && normals.Length > 0)
			{
				for (int i = 0; i < vertices.Length; i++)
				{
					// A vertex at (0,2,0) normalizes to (0,1,0), giving a green ray.
					Vector3 n = vertices[i].normalized;
					Gizmos.color = new Color(n.x, n.y, n.z, 1.0f);
	                Gizmos.DrawRay(vertices[i], normals[i] * 0.2f);
				}
			}
			
		}
	}
}
