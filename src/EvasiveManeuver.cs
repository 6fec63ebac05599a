/*
 * Steers an object sideways in timed dodges while keeping its starting forward speed: the
 * coroutine sets a target sideways velocity and FixedUpdate eases toward it and banks to match.
 */
using UnityEngine;
using System.Collections;

public class EvasiveManeuver : MonoBehaviour {

	public float tilt;
	public float dodge;
	public float smoothing;
	public Vector2 startWait;
	public Vector2 maneuverTime;
	public Vector2 maneuverWait;

	private float currentSpeed;
	private float targetManeuver;
	
	void Start ()
	{
		currentSpeed = rigidbody.velocity.z;
		StartCoroutine (Evade ());
	}
	
	IEnumerator Evade ()
	{
		yield return new WaitForSeconds (Random.Range (startWait.x, startWait.y));
		
		while (true) 
		{
			// The dodge is 1 to dodge units per second, always toward x = 0.
			targetManeuver = Random.Range (1.0f, dodge) * -Mathf.Sign (transform.position.x);
			yield return new WaitForSeconds (Random.Range (maneuverTime.x, maneuverTime.y));
			targetManeuver = 0;
			yield return new WaitForSeconds (Random.Range (maneuverWait.x, maneuverWait.y));
		}
	}
	
	void FixedUpdate ()
	{
		// Changes sideways velocity by at most smoothing per second, and the bank angle follows
		// it, scaled by tilt.
		float newManeuver = Mathf.MoveTowards (rigidbody.velocity.x, targetManeuver, smoothing * Time.deltaTime);
		rigidbody.velocity = new Vector3 (newManeuver, 0.0f, currentSpeed);
		rigidbody.rotation = Quaternion.Euler (0, 0, rigidbody.velocity.x * -tilt);
	}
}
