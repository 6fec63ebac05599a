/*
 * Moves an object along z at a speed scaled by the game's speed and removes it past z = -50. On
 * contact it destroys what it hits, ending the game if that is the player.
 */
using UnityEngine;

public class FreighterController : MonoBehaviour
{
	private GameController gameController;
		
	public GameObject treffer;
	public GameObject playerExplosion;
	public float speed;
	public bool resetGameMode;
	
	// Use this for initialization
	void Start ()
	{
		var gameControllerObject = GameObject.FindWithTag ("GameController");
		if (gameControllerObject != null)
		{
			gameController = gameControllerObject.GetComponent <GameController>();
		}
		if (gameController == null)
		{
			Debug.Log ("Cannot find 'GameController' script");
		}
		
		rigidbody.velocity = new Vector3 (0, 0, speed * gameController.gameSpeed);
	}
	
	void Update()
	{
		if (gameObject.rigidbody.position.z < -50) {
			Destroy(gameObject);
			// Negating keeps the size of gameMode and flips only its sign.
			if( resetGameMode ) {
				gameController.gameMode = -gameController.gameMode;
			}
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Boundary") {
			return;
		}
		
		Debug.Log (tag + " - " + other.tag);
		// The player is deactivated rather than destroyed before GameOver is called.
		if (other.tag == "Player") {
			Instantiate(playerExplosion, other.transform.position, other.transform.rotation);
			other.gameObject.SetActive (false);
			gameController.GameOver ();
		} else {
			Instantiate(treffer, other.transform.position, other.transform.rotation);
			Destroy(other.gameObject);
		}
	}
}
