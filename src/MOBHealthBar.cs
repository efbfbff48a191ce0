/*
 * Draws a gauge as a four-triangle fan around the local origin, whose outer edge runs from (-1,0)
 * up over the top corners to (1,0). Setting Health clamps it to 0–99 and moves the edge vertices
 * so the fan covers that share of the edge. The uv follows the positions into the upper half of
 * the texture.
 */
using UnityEngine;

public class MOBHealthBar : MonoBehaviour 
{
	
	private Mesh _mesh;
	
	public int Health
	{
		set
		{
		CalcVert(Mathf.Clamp(value, 0, 99));	
		}
	}
	
	// Use this for initialization
	private void Init () 
	{
		 // Builds the full fan. Triangles and normals set here are kept; later CalcVert calls
		 // replace only vertices and uv.
		 _mesh = GetComponent<MeshFilter>().mesh;
				_mesh.Clear();
				
				Vector3[] v = new Vector3[6];
				v[0] = new Vector3(0,0,0);
				v[1] = new Vector3(-1,0,0);
				v[2] = new Vector3(-1,1,0);
				v[3] = new Vector3(0,1,0);
				v[4] = new Vector3(1,1,0);
				v[5] = new Vector3(1,0,0);
				
				int[] tr = new int[12];
				tr[0] = 0;
				tr[1] = 1;
				tr[2] = 2;
				
				tr[3] = 0;
				tr[4] = 2;
				tr[5] = 3;
				
				tr[6] = 0;
				tr[7] = 3;
				tr[8] = 4;
				
				tr[9] = 0;
				tr[10] = 4;
				tr[11] = 5;
				
				Vector3[] n = new Vector3[6];
				for(int i = 0; i < n.Length; i++)
				{
					n[i] = new Vector3(0, 0, 1);
				}
				
				Vector2[] uv = new Vector2[6];
				uv[0] = new Vector2(0.5f, 0.5f);
				uv[1] = new Vector2(0f, 0.5f);
				uv[2] = new Vector2(0f, 1f);
				uv[3] = new Vector2(0.5f, 1f);
				uv[4] = new Vector2(1f, 1f);
				uv[5] = new Vector2(1f, 0.5f);
				
				_mesh.vertices = v;
				_mesh.triangles = tr;
				_mesh.normals = n;
				_mesh.uv = uv;
	}
	
	private void CalcVert(float val)
	{
		if(val < 0 || val > 100)
		{
			return;
		}
		
		// Lazy init, so the mesh exists on the first Health set.
		if(_mesh == null)
		{
			Init();
		}
		
		Vector3[] v = new Vector3[6];
		v[0] = new Vector3(0,0,0);
		v[1] = new Vector3(-1,0,0);
		
		Vector2[] uv = new Vector2[6];
		uv[0] = new Vector2(0.5f, 0.5f);
		uv[1] = new Vector2(0f, 0.51f);
		
		// index is the first vertex not yet placed. The loop below copies the last placed vertex
		// into the rest, so unused triangles have zero area.
		int index = 3;
		if(val > 25)
		{
			v[2] = new Vector3(-1,1,0);
			uv[2] = new Vector2(0, 1);
			
			if(val > 50)
			{
				v[3] = new Vector3(0,1,0);
				uv[3] = new Vector2(0.5f, 1f);
				
				if(val > 75)
				{
					v[4] = new Vector3(1,1,0);
					uv[4] = new Vector2(1, 1);
					
					if(val >= 100)
					{
						v[5] = new Vector3(1,0,0);
						uv[5] = new Vector2(1f, 0.5f);
					}
					else
					{
						index = 6;
						// Right side: y falls from 1 at val 75 toward 0; e.g. val 90 gives
						// cos(0.3π) ≈ 0.59.
						float angle = Mathf.Cos(((float)(val - 75) / 50f) * Mathf.PI);
						v[5] = new Vector3(1,angle,0);
						uv[5] = new Vector2(1f, angle * 0.5f  + 0.5f);
					}
				}
				else
				{
					index = 5;
					float angle = 1-Mathf.Cos(((float)(val - 50) / 50f) * Mathf.PI);
					v[3] = new Vector3(angle, 1, 0);
					uv[3] = new Vector2((angle + 1) * 0.5f,  1f);
				}
			}
			else
			{
				index = 4;
				float angle =Mathf.Sin((((float)(val-25) / 50f)) * Mathf.PI) - 1;
				v[3] = new Vector3(angle, 1, 0);
				uv[3] = new Vector2( (angle + 1) * 0.5f, 1f);
			}
		}
		else
		{
			// Left side: the edge climbs from (-1,0) to (-1,1); e.g. val 10 gives 1 - cos(0.2π) ≈
			// 0.19, uv y ≈ 0.60.
			float angle = 1-Mathf.Cos(((float)val / 50f) * Mathf.PI);
			v[2] = new Vector3(-1,angle,0);
			uv[2] = new Vector2(0f, angle * 0.5f + 0.5f);
		}
		
		for(int i = index; i < 6; i++)
		{
			v[i] = v[i-1];
			uv[i] = uv[i-1];
		}
		
		_mesh.vertices = v;
		_mesh.uv = uv;
		
	}
}
