/*
 * Runs a timed shield. Every activation after the first starts a countdown of timeout plus a
 * stored bonus, and either the countdown ending or contact with an object outside the ignored tags
 * spawns an explosion and deactivates the shield.
 */
using UnityEngine;

public class PlayerShieldController : MonoBehaviour
{
	public float timeout;
	private float timeoutAdd;
	public GameObject explosion;

	private bool firstEnable = true;

	private void Start()
	{
		timeoutAdd = PlayerPrefs.GetFloat("ShieldDurationAdd", 0);
	}

	private void OnEnable ()
	{
		// The very first enable is skipped, so no countdown or sound runs until a later
		// activation.
		if (firstEnable)
		{
			firstEnable = false;
		}
		else
		{
			TimeoutInitiate(timeout + timeoutAdd);
			audio.Play();
		}
	}

	private void OnDisable ()
	{
		CancelInvoke();
	}

	private void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Boundary" || other.tag == "Bolt" || 
		    other.tag == "Bubble" || other.tag == "Cylinder" || other.tag == "Diamond")
		{
			return;
		}
		
		Debug.Log ("Shield Contact: " + other.tag);
		Instantiate (explosion, transform.position, transform.rotation);
		gameObject.SetActive(false);
	}

	private void Timeout ()
	{
		Instantiate (explosion, transform.position, transform.rotation);
		gameObject.SetActive(false);
	}

	public void TimeoutInitiate (float timeout)
	{
		// Calling again replaces any countdown still pending.
		CancelInvoke ();
		Invoke ("Timeout", timeout);
	}
}
