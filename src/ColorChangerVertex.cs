/*
 * Colours each vertex separately every frame with the same sine cycle as ColorChanger, but phased
 * by the vertex's distance from the mesh origin, so bands of colour ripple outward over the mesh.
 */
using UnityEngine;

public class ColorChangerVertex : MonoBehaviour {
	Mesh mesh;
	Color[] meshColors;
	
	// Use this for initialization
	void Start () {
		mesh = GetComponent<MeshFilter>().mesh;
		meshColors = new Color[mesh.vertices.Length];
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < meshColors.Length; i++) {
			// Vertex positions are in the mesh's local space, so the pattern stays fixed to the
			// object wherever it moves.
			float offset = mesh.vertices[i].magnitude;
			float r = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad+offset));
			float g = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad*0.45f+offset));
			float b = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad*1.2f+offset));
			Color color = new Color (r,g,b);
			meshColors [i] = color;
		}
		mesh.colors = meshColors;
	}
}
