/*
 * On Start, builds a static quad from (-1,0) to (1,1) at z -0.01, covering the health bar fan's
 * area. Its uv comes from the lower half of the texture.
 */
using UnityEngine;

public class MOBHealthBarBackground : MonoBehaviour 
{
	private Mesh _mesh;
	void Start () 
	{
		 _mesh = GetComponent<MeshFilter>().mesh;
		_mesh.Clear();
		
		Vector3[] v = new Vector3[4];
		v[0] = new Vector3(-1,0,-0.01f);
		v[1] = new Vector3(-1,1,-0.01f);
		v[2] = new Vector3(1,1,-0.01f);
		v[3] = new Vector3(1,0,-0.01f);

		
		int[] tr = new int[6];
		tr[0] = 0;
		tr[1] = 1;
		tr[2] = 2;
		
		tr[3] = 0;
		tr[4] = 2;
		tr[5] = 3;

		Vector3[] n = new Vector3[4];
		for(int i = 0; i < n.Length; i++)
		{
			n[i] = new Vector3(0, 0, 1);
		}
		
		Vector2[] uv = new Vector2[4];
		uv[0] = new Vector2(0f, 0.5f);
		uv[1] = new Vector2(0f, 0f);
		uv[2] = new Vector2(1f, 0f);
		uv[3] = new Vector2(1f, 0.5f);

		
		_mesh.vertices = v;
		_mesh.triangles = tr;
		_mesh.normals = n;
		_mesh.uv = uv;
	}
	

}
