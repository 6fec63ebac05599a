/*
 * Fires the shot prefab on a repeating schedule started in Start. A shot is skipped while game
 * over is set, while the weapon is at z -5 or below, or while an Enemy-tagged object at lower z
 * sits within fireStopRange on x.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour
{
	public GameObject shot;
	public Transform shotSpawn;
	public float fireRate;
	public float delay;
	public float fireStopRange;

	private GameController gameController;

	void Start ()
	{
		GameObject gameControllerObject = GameObject.FindWithTag ("GameController");
		if (gameControllerObject != null)
		{
			gameController = gameControllerObject.GetComponent <GameController>();
		}
		if (gameController == null)
		{
			Debug.Log ("Cannot find 'GameController' script");
		}
		
		InvokeRepeating("Fire", delay, fireRate);
	}
	
	void Fire()
	{
		if (rigidbody.position.z > -5 && gameController.gameOver == 0)
		{
			GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
			bool fireStop = false;
		
			// No Mines or UFOs close by in front?
			foreach (GameObject go in enemies)
  			{
  				// Bounds are strict: with fireStopRange 1 and the weapon at x 2, an enemy at x 1.5
  				// blocks fire but one at x 3 does not.
  				if (go.transform.position.z < transform.position.z)
  				{
   					if (go.transform.position.x + fireStopRange > transform.position.x)
   					{
   						if (go.transform.position.x - fireStopRange < transform.position.x)
   						{
   							Debug.Log("Fire Stop: " + transform.position.x.ToString());
   							fireStop = true;
   							break;
   						}
   					}
   				}
  			}
  			
			if (!fireStop)
			{
				Instantiate(shot, shotSpawn.position, Quaternion.identity);
				audio.Play();
			}
		}
	}
}
