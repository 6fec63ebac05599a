/*
 * Moves an enemy saucer from side to side while its forward speed fades toward a halt, and splits
 * it into two spinning halves once enough hits land. Start finds the shared GameController, and
 * Update drives the root and both body rigidbodies with one velocity until detonation.
 * OnTriggerEnter counts damage and awards score; on destruction it stops both weapons and flips
 * the sign of gameController.gameMode.
 */
using UnityEngine;

public class UfoController : MonoBehaviour
{
	private GameController gameController;
	public float rotation;
	public float speedX;
	public float speedZ;
	public float range;
	public float stopPosition;
	public float speedExplosion;
	public float damage;
	public float damage_rate;
	public int scoreHit;
	public int scoreFinal;
	
	public GameObject treffer;
	public GameObject explosion;
	public GameObject bodyTop;
	public GameObject bodyDown;
	public WeaponController weaponController1;
	public WeaponController weaponController2;
	
	private float direction;
	private bool detonation;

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
	
		// Mathf.Sign returns 1 for zero, so the saucer first heads back toward x = 0, and toward
		// negative x when it starts exactly there.
		direction = Mathf.Sign(rigidbody.position.x) * -1;
		damage = 0;
		detonation = false;
		
		// A gameSpeed of 3 gives a factor of 2 on the forward speed.
		float bonus = (gameController.gameSpeed - 1) / 2 + 1;
     	speedZ = speedZ * bonus;
 
		bodyTop.rigidbody.angularVelocity = new Vector3(0, rotation, 0);
		bodyDown.rigidbody.angularVelocity = new Vector3(0,-rotation, 0);
	}
	
	void Update ()
	{
		if (detonation == false)
		{
			// Move Direction
			float edgeDistance = range - Mathf.Abs(rigidbody.position.x);
			// Reverses only within 0.05 of range while still heading outward, so each edge causes
			// a single turn.
			if (edgeDistance < 0.05)
			{
				if (Mathf.Sign(rigidbody.position.x) == direction)
				{
					direction = -direction;
				}
			}
			// Sideways speed scales with the distance to the edge over the last unit: with range 6
			// and x at 5.5 it is half of speedX.
			float velocityX = Mathf.Clamp(edgeDistance, 0, 1) * direction * speedX;
		
			// Slow Forward
			float posZ = rigidbody.position.z - stopPosition;
			// Forward speed fades linearly over the last 20 units: 10 units before stopPosition
			// gives half of speedZ, and at or past it zero.
			float speed = Mathf.Clamp(posZ, 0, 20) * speedZ / 20;

			// Apply
			rigidbody.velocity = new Vector3(velocityX, 0, speed);
			bodyTop.rigidbody.velocity = new Vector3(velocityX, 0, speed);
			bodyDown.rigidbody.velocity = new Vector3(velocityX, 0, speed);
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Boundary") {	return; }
		// Every contact except a boundary adds damage_rate, so a rate of 0.25 destroys the saucer
		// on the fourth hit; a Missle-tagged hit destroys it at once.
		damage += damage_rate;
    	if (damage >= 1 || other.tag == "Missle")
    	{
    		// Prevents a second detonation during the one-second destroy delay; later hits still
    		// remove the other object.
    		if (detonation == false)
    		{
    			detonation = true;
    			float hitOffset = other.gameObject.rigidbody.position.x - rigidbody.position.x;
    			Instantiate(explosion, transform.position, transform.rotation);
				// The halves fly apart vertically and are pushed sideways away from where the hit
				// landed, in proportion to hitOffset.
				bodyTop.rigidbody.velocity = new Vector3(speedExplosion * (-hitOffset), speedExplosion, -speedExplosion/2);
				bodyDown.rigidbody.velocity = new Vector3(speedExplosion * (-hitOffset), -speedExplosion, -speedExplosion/2);
				bodyTop.rigidbody.angularVelocity = Random.insideUnitSphere * speedExplosion;
				bodyDown.rigidbody.angularVelocity = Random.insideUnitSphere * speedExplosion;
				Destroy(gameObject, 1);
				bodyDown.audio.Stop();
				weaponController1.CancelInvoke();
				weaponController2.CancelInvoke();
				gameController.gameMode = -(gameController.gameMode);
				gameController.AddScore(scoreFinal);
			}
		}
		else
		{
			Instantiate(treffer, transform.position, transform.rotation);
			gameController.AddScore(scoreHit);
		}
		
		Destroy(other.gameObject);
	}
	
}
