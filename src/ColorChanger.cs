/*
 * Tints every vertex of this object's mesh with one shared colour each frame; red, green and blue
 * follow sine waves at different rates, so the shade drifts over time.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour {

	Mesh mesh;
	Color[] meshColors;

	// Use this for initialization
	void Start () {
		mesh = GetComponent<MeshFilter>().mesh;
		meshColors = new Color[mesh.vertices.Length];
	}

	// Update is called once per frame
	void Update () {
		// Objects farther from the world origin get a larger phase shift, so copies placed apart
		// show different colours at once.
		float offset = transform.position.magnitude/3;
		float r = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad+offset));
		float g = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad*0.45f+offset));
		float b = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad*1.2f+offset));
		Color color = new Color (r,g,b);
		for (int i = 0; i < meshColors.Length; i++) {
			meshColors[i] = color;
		}
		mesh.colors = meshColors;
	}
}
