/*
 * Holds an 800 by 800 default width and height as public fields.
 */
using UnityEngine;

public class CombinationMode : MonoBehaviour {
	public int Width=800;
	public int Height=800;
}
