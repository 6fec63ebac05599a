/*
 * Finds the GameController, then gives the probe a constant z velocity of speed times the game's
 * speed factor and a steady spin about the y axis.
 */
using UnityEngine;

public class ProbeController : MonoBehaviour
{
	private GameController gameController;
	public float rotation;
	public float speed;

	private void Start ()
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

		rigidbody.velocity = new Vector3 (0, 0, speed * gameController.gameSpeed);
		rigidbody.angularVelocity = new Vector3 (0, rotation, 0);
	}
}
