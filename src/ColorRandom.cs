using UnityEngine;

/// <summary>
/// Gives its renderer one of the listed colours at random, e.g. a car's paint.
/// </summary>
public class ColorRandom : MonoBehaviour
{
	public Color[] colors;

	public void SetColor()
	{
		// Reading .material gives the renderer its own copy, so other cars keep their colour.
		GetComponent<Renderer>().material.color = colors[Random.Range(0, colors.Length)];
	}
}
