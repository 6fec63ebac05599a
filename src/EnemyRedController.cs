/*
 * Flies an enemy straight along z at a speed scaled by the game speed and, at random, gives it a
 * sideways tilt or a full roll. The coroutines only arm a maneuver by resetting the shared angle,
 * speed and direction fields and setting its flag, and FixedUpdate steps it each tick until it
 * clears the flag. Neither coroutine arms while either flag is set, so the two never overlap.
 */
using UnityEngine;
using System.Collections;

public class EnemyRedController : MonoBehaviour {
	
	public float speed;
	public Vector2 kippenWait;
	public Vector2 rolleWait;
	
	public float kippenWschritt;
	public float kippenMax;
	public float rolleWschritt;
	public float rolleTschritt;

	public float fireStopRange;

	private bool kippenActiv;
	private bool rolleActiv;
	private float kippen;
	private float kippenspeed;
	private float rolle;
	private float rollespeed;
	private float richtung;
	private GameController gameController;
	
	void Start () {
		GameObject gameControllerObject = GameObject.FindWithTag ("GameController");
		if (gameControllerObject != null) {
			gameController = gameControllerObject.GetComponent <GameController>();
		}
		if (gameController == null) {
			Debug.Log ("Cannot find 'GameController' script");
		}

		float gameSpeed = gameController.gameSpeed;
		speed *= gameSpeed;

		rigidbody.velocity = new Vector3 (0,0,speed);
		
		rolleWschritt *= gameSpeed;
		rolleTschritt *= gameSpeed;

		// The integer range is 0 to 5, so two of six values start tilting, a one-in-three chance.
		if (Random.Range (0, 6) < 2) {
			StartCoroutine (Kippen ());
		}
		// With gameLevel 0 the values run 0 to 19 and 15 to 19 win, a one-in-four chance; a
		// gameLevel of 15 or more always rolls, and mode 7 never does.
		if (Random.Range (gameController.gameLevel, 20) > 14 && gameController.gameMode != 7) { 
			StartCoroutine (Rolle ());
		}
	}

	void FixedUpdate(){
		//kippen
		if(kippenActiv){
			// The angle speeds up toward kippenMax, the step flips sign near it, and the tilt
			// ends, with the rotation reset, once the angle falls below one step.
			kippenspeed += kippenWschritt;

			if(kippen<kippenMax && kippenspeed<kippenWschritt && kippenspeed>-kippenWschritt){kippenspeed=-kippenWschritt;}

			kippen += kippenspeed;

			rigidbody.rotation = Quaternion.Euler(0,0,kippen * -richtung); 
			if(kippen>=kippenMax && kippenWschritt>0){kippenWschritt*=-1;}
			if(kippen<=kippenMax && kippenWschritt<0){kippenWschritt*=-1;}
			if(kippen<kippenWschritt){
				rigidbody.rotation=Quaternion.identity;
				kippenActiv=false;}
		}

		//rollen
		if(rolleActiv){
			rollespeed += rolleWschritt;
			
			if(rollespeed<-rolleWschritt){rollespeed=-rolleWschritt;}
			
			rolle += rollespeed;
			
			rigidbody.rotation = Quaternion.Euler(0,0,rolle * -richtung); 
			float rolleT = rigidbody.velocity.x + rolleTschritt*richtung;
			// Keeps the sideways drift from pointing against richtung, e.g. richtung 1 and rolleT
			// -0.2 gives 0.
			if(rolleT*richtung<0){rolleT=0;}
			rigidbody.velocity = new Vector3(rolleT,0,speed);
			
			// Past half a turn both steps reverse so the roll slows, and at a full turn they are
			// flipped back for the next roll.
			if(rolle>=180 && rolleWschritt>0){rolleWschritt*=-1;rolleTschritt*=-1;}
			if(rolle>=360){
				rigidbody.velocity = new Vector3(0,0,speed);
				rigidbody.rotation = Quaternion.identity;
				rolleWschritt*=-1;
				rolleTschritt*=-1;
				rolleActiv=false;}
		}
	}

	private IEnumerator Kippen() {
		yield return new WaitForSeconds(Random.Range(kippenWait.x, kippenWait.y));
		while (true) {
			if(!rolleActiv && !kippenActiv){
				if(Random.Range(0,4)<2)
					richtung = 1.0f;
				else
					richtung = -1.0f;
				kippen = 0;
				kippenspeed = 0;
				kippenActiv = true;

			}

			yield return new WaitForSeconds(Random.Range(kippenWait.x, kippenWait.y));
		}
	}

	private IEnumerator Rolle() {
		yield return new WaitForSeconds(rolleWait.x);
		while (true) {
			
			if(!rolleActiv && !kippenActiv){
				// Rolls only when a bolt is less than 30 units behind in z and within
				// fireStopRange in x, turning toward x = 0.
				GameObject[] bolts = GameObject.FindGameObjectsWithTag ("Bolt");
				foreach(GameObject bolt in bolts) {
					if(bolt.transform.position.z < transform.position.z){
						if(bolt.transform.position.z > transform.position.z-30){
							if(bolt.transform.position.x + fireStopRange> transform.position.x){
								if(bolt.transform.position.x - fireStopRange < transform.position.x){
									richtung = -Mathf.Sign(transform.position.x);
									rolle = 0;
									rollespeed = 0;
									rolleActiv = true;
									break;
								}
							}
						}
					}
				}
			}

			yield return new WaitForSeconds(rolleWait.y + Random.Range(0,0.05f));
		}
	}
}
