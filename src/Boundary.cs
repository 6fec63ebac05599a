/*
 * Serializable x and z limits used to clamp and scale player movement.
 */
using System;

[Serializable]
public class Boundary
{
	public float xMin;
	public float xMax;
	public float zMin;
	public float zMax;
}
