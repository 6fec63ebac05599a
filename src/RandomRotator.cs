/*
 * Gives the body a random uniform scale within the range and a random spin of up to rotation.
 */
using UnityEngine;

public class RandomRotator : MonoBehaviour
{
	public float rotation;
	public float scaleMin;
	public float scaleMax;
	
	private void Start ()
	{
		float scale = Random.Range (scaleMin, scaleMax);

		rigidbody.transform.localScale = new Vector3 (scale, scale, scale);
		rigidbody.angularVelocity = Random.insideUnitSphere * rotation;
	}
}
