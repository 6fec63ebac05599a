/*
 * Drives the player ship from keyboard, joystick and touch input. Update sorts touches into two
 * finger slots, fires shots on a cooldown and starts or fades the engine sound. FixedUpdate turns
 * the combined input into a rate-limited velocity, clamps the position to the boundary and tilts
 * the ship. Each touch becomes either a fire button or a steering drag, and a drag sets a world
 * target that the ship steers toward. Stored upgrades adjust fire rate and speed at start, and
 * TripleFireStart adds two angled side shots for a limited time.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	private GameController gameController;

	public float maneuverSpeed;
	private float maneuverSpeedAdd;

	public float tilt;
	public Boundary boundary;
	public bool startMovement;

	public ParticleSystem engine;
	public GameObject engineSound;
	private PlayerEngineSound playerEngineSound;
	
	public GameObject shot;
	public GameObject shotRight;
	public GameObject shotLeft;
	public GameObject flash1;
	public GameObject flash2;
	public Transform shotSpawn;

	public float fireRate;
	private float fireRateSub;
	private int fireButtonValue;
	private int fireButtonDefault;
	private string fireButton;

	private int touchSensitivityValue;
	private float touchSensitive;
	private int touchArea;
	private float touchButton;

	/// <summary>
	/// Two touch slots: touchType 0 means free, 1 a fire touch and 2 a steering drag, and fingerId
	/// -1 marks an empty slot.
	/// </summary>
	private int[] fingerId = new int[2];
	private int[] touchType = new int[2];
	private Vector2[] touchStart = new Vector2[2];
	private Vector2[] touchPosition = new Vector2[2];
	private Vector3[] playerStart = new Vector3[2];

	private float nextFire;

	private float engineSoundVertical;
	private float engineSoundHorizontal;
	
	private float moveHorizontal;
	private float moveVertical;
	
	private float move;
	/// <summary>
	/// Per-step change limits for moveHorizontal and moveVertical; the larger one applies when the
	/// input points against the current motion.
	/// </summary>
	private float moveMax;
	private float moveMaxSgn;
	
	private float axisHorizontal;
	private float axisVertical;

	/// <summary>
	/// Side shots are turned 5 degrees outward from straight ahead.
	/// </summary>
	private Quaternion spawnRotationRight = Quaternion.Euler(0, 5, 0);
	private Quaternion spawnRotationLeft = Quaternion.Euler(0, -5, 0);

	private int index;

	private Vector2 touchTarget;
	private bool touchUpdated;

	public float tripleFireTimeout;
	public bool tripleFire;
	
	private void Start()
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

		playerEngineSound = engineSound.GetComponent <PlayerEngineSound>();
		
		startMovement = true;
		tripleFire = false;
		
		engine.startSpeed = 5;
		engineSoundHorizontal = 0;
		engineSoundVertical = 0;

		fireButtonDefault = 1;
		fireButtonDefault = 2;
		// With the stored value, or the default 2, this builds an input button name such as Fire2.
		fireButtonValue = PlayerPrefs.GetInt("FireButton", fireButtonDefault);
		fireButton = "Fire" + fireButtonValue.ToString();
		
		fireRateSub = PlayerPrefs.GetFloat("FireRateSub", 0);
		// Stored upgrades shorten the cooldown and raise the speed set in the inspector.
		fireRate -= fireRateSub;
		
		maneuverSpeedAdd = PlayerPrefs.GetFloat("ManeuverSpeedAdd", 0);
		maneuverSpeed += maneuverSpeedAdd;

		// Size of the corner squares that pause the game; on a 1080-pixel-high screen this is 108
		// pixels.
		touchButton = Screen.height / 10;
		touchSensitivityValue = PlayerPrefs.GetInt("TouchSensitivity", 4);

		// Values 0 to 2 put the fire area on the right third of the screen and 3 to 5 on the left
		// third. Within each group the lowest value gives 0.75, the highest 1.5 and the middle 1,
		// so the default 4 means a left fire area at normal sensitivity.
		touchSensitive = 1;
		if (touchSensitivityValue < 3)
		{
			touchArea = 1;
			if (touchSensitivityValue == 0)
			{
				touchSensitive = 0.75f;
			}
			else if (touchSensitivityValue == 2)
			{
				touchSensitive = 1.5f;
			}
		}
		else
		{
			touchArea = 2;
			if (touchSensitivityValue == 3)
			{
				touchSensitive = 0.75f;
			}
			else if (touchSensitivityValue == 5)
			{
				touchSensitive = 1.5f;
			}
		}

		animation.Play ();
	}
	
	private void OnEnable()
	{
		// Re-enabling clears both touch slots and the smoothed motion, so no old drag carries
		// over.
		moveMax = 0.08f;
		moveMaxSgn = 0.3f;
		
		moveHorizontal = 0;
		moveVertical = 0;

		touchType[0] = 0;
		touchType[1] = 0;

		fingerId[0] = -1;
		fingerId[1] = -1;

		touchUpdated = true;
	}
	
	private void OnDisable()
	{
		TripleFireEnd();
	}
	
	private void Update()
	{
		TouchDevice();

		if (Input.GetButton(fireButton) || TouchButton())
		{
			// nextFire holds the earliest time of the next shot, so holding fire shoots once per
			// fireRate seconds.
			if (Time.time > nextFire)
			{
				nextFire = Time.time + fireRate;
				Instantiate(shot, shotSpawn.position, Quaternion.identity);
				if (tripleFire) {
					// Side shots spawn 0.05 units to either side of the spawn point, at height 0.
					Instantiate (shotRight, new Vector3(shotSpawn.position.x + 0.05f, 0, shotSpawn.position.z), spawnRotationRight);
					Instantiate (shotLeft, new Vector3(shotSpawn.position.x - 0.05f, 0, shotSpawn.position.z), spawnRotationLeft);
				}
				audio.Play ();
				gameController.waveDistanceNoShot = 0;
			}
		}
		
		// The engine sound keeps the last direction. It restarts only when a component starts from
		// zero or reverses sign, and it fades out once both movement values are zero.
		if (moveVertical == 0 && moveHorizontal == 0)
		{
			if (engineSoundVertical != 0 || engineSoundHorizontal != 0)
			{
				engineSoundVertical = 0;
				engineSoundHorizontal = 0;
				playerEngineSound.SoundStop();
			}
		}
		else if ((moveVertical > 0 && engineSoundVertical <= 0) ||
		         (moveVertical < 0 && engineSoundVertical >= 0) ||
		         (moveHorizontal > 0 && engineSoundHorizontal <= 0) ||
		         (moveHorizontal < 0 && engineSoundHorizontal >= 0))
		{
			engineSoundVertical = moveVertical;
			engineSoundHorizontal = moveHorizontal;
			playerEngineSound.SoundStart();
		}
	}

	private void FixedUpdate()
	{
		float bufferZone = 0;

		// While startMovement is true, input is ignored, but the tilt below still follows the
		// current velocity.
		if (!startMovement)
		{
			Vector2 touchMove = TouchAxis ();

			axisHorizontal = Input.GetAxis ("Horizontal") + touchMove.x;
			axisVertical = Input.GetAxis ("Vertical") + touchMove.y;

			// Slow acceleration when axis sign change
			
			if (axisHorizontal * moveHorizontal < 0)
			{
				move = moveMaxSgn;
			}
			else
			{
				move = moveMax;
			}
			
			// Example: with moveHorizontal 0.5 and input -1 the signs differ, so the limit is 0.3,
			// and clamping to 0.2–0.8 gives 0.2; with matching signs each step changes by at most
			// 0.08.
			moveHorizontal = Mathf.Clamp (axisHorizontal, moveHorizontal - move, moveHorizontal + move);

			if (axisVertical * moveVertical < 0)
			{
				move = moveMaxSgn;
			}
			else
			{
				move = moveMax;
			}
			
			moveVertical = Mathf.Clamp (axisVertical, moveVertical - move, moveVertical + move);
			
			Vector3 movement = new Vector3 (moveHorizontal, 0, moveVertical) * maneuverSpeed;
			rigidbody.velocity = movement;

			// Engine particle speed follows forward velocity but stays between 3 and 5.
			engine.startSpeed = Mathf.Clamp (movement.z, 3, 5);
			
			// Behind z 0 the allowed x range narrows on each side by a tenth of the distance, for
			// example by 0.5 at z -5.
			if (rigidbody.position.z < 0)
			{
				bufferZone = -rigidbody.position.z / 10;
			}

			rigidbody.position = new Vector3(
				Mathf.Clamp (rigidbody.position.x, boundary.xMin + bufferZone, boundary.xMax - bufferZone), 
				0.0f, 
				Mathf.Clamp (rigidbody.position.z, boundary.zMin, boundary.zMax)
			);
		}
		
		// Roll is opposite to the sideways velocity and scaled by tilt.
		rigidbody.rotation = Quaternion.Euler (0, 0, rigidbody.velocity.x * -tilt);
	}

	public void TripleFireStart()
	{
		tripleFire = true;
		// Turning the flashes off before on makes a repeat call activate them again.
		flash1.SetActive (false);
		flash2.SetActive (false);
		flash1.SetActive (true);
		flash2.SetActive (true);
		// CancelInvoke clears every pending Invoke on this component, so a repeat pickup restarts
		// the full timeout.
		CancelInvoke ();
		Invoke ("TripleFireEnd", tripleFireTimeout);
	}

	private void TripleFireEnd()
	{
		tripleFire = false;
		flash1.SetActive (false);
		flash2.SetActive (false);
		CancelInvoke ();
	}

	private void TouchDevice()
	{
		foreach (Touch touch in Input.touches) 
		{
			if (touch.phase == TouchPhase.Began)				
			{							
				// A new touch in the top strip within touchButton of either side pauses the game,
				// and it is still given a slot below.
				if (touch.position.y > Screen.height - touchButton)
				{
					if (touch.position.x < touchButton || touch.position.x > Screen.width - touchButton)
					{
						gameController.GamePause();
					}
				}
				
				// The first free slot takes the touch; when both slots are busy the touch is
				// ignored.
				if (touchType[0] == 0)
				{
					index = 0;
				}
				else if(touchType[1] == 0)
				{
					index = 1;
				}
				else
				{
					index = -1;
				}
				
				if(index >= 0)
				{
					// Touches in the fire third become fire touches. Any other touch becomes a
					// drag only if the other slot, -index + 1, is not already dragging, so at most
					// one drag exists.
					if ((touchArea == 1 && touch.position.x > Screen.width * 0.666f) || (touchArea == 2 && touch.position.x < Screen.width / 3))
					{
						fingerId[index] = touch.fingerId;
						touchType[index] = 1;
					}
					else if (touchType[-index + 1] != 2)
					{
						fingerId[index] = touch.fingerId;
						touchType[index] = 2;
						
						// The drag records its screen start and the ship position, and TouchAxis
						// measures offsets from both.
						touchStart[index] = touch.position;
						touchPosition[index] = touch.position;
						playerStart[index] = rigidbody.position;
						touchUpdated = true;
					}
				}
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				// Only drag touches follow movement; fire touches need no position.
				if(fingerId[0] == touch.fingerId && touchType[0] == 2)
				{
					index = 0;
				}
				else if(fingerId[1] == touch.fingerId && touchType[1] == 2)
				{
					index = 1;
				}
				else
				{
					index = -1;
				}
				
				if(index >= 0)
				{
					touchPosition[index] = touch.position;
					touchUpdated = true;
				}
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				// Ending a touch frees whichever slot held the finger, whatever its type.
				if(fingerId[0] == touch.fingerId)
				{
					index = 0;
				}
				else if(fingerId[1] == touch.fingerId)
				{
					index = 1;
				}
				else
				{
					index = -1;
				}
				
				if(index >= 0)
				{
					fingerId[index] = -1;
					touchType[index] = 0;
				}
			}
		}
	}
	
	private Vector2 TouchAxis()
	{
		if(touchType[0] == 2)
		{
			index = 0;
		}
		else if(touchType[1] == 2)
		{
			index = 1;
		}
		else
		{
			return new Vector2(0, 0);
		}
		
		float touchX;
		float touchY;
		
		// The target is recomputed only after a touch changes. The screen offset is taken as a
		// fraction of the screen size, multiplied by sensitivity and 3, rotated by the camera
		// angle converted from degrees, scaled by the boundary span and added to the start
		// position. With no rotation and sensitivity 1, a drag across half the screen width puts
		// the target 1.5 boundary widths to the side.
		if(touchUpdated)
		{
			touchX = (touchPosition[index].x - touchStart[index].x) / Screen.width * touchSensitive * 3;
			touchY = (touchPosition[index].y - touchStart[index].y) / Screen.height * touchSensitive * 3;
			
			float angle = gameController.cameraRotation / 180 * 3.1415925f;
			float sin = Mathf.Sin(angle);
			float cos = Mathf.Cos(angle);
			
			float screenX = touchX * cos - touchY * sin;
			float screenY = touchX * sin + touchY * cos;
			
			touchTarget.x = screenX * (boundary.xMax - boundary.xMin) + playerStart[index].x;
			touchTarget.y = screenY * (boundary.zMax - boundary.zMin) + playerStart[index].z;
			
			touchUpdated = false;
		}
		
		// Steering input is the remaining distance to the target, limited to -1 to 1, so it
		// shrinks once the ship is within one unit.
		touchX = Mathf.Clamp(touchTarget.x - rigidbody.position.x, -1, 1);
		touchY = Mathf.Clamp(touchTarget.y - rigidbody.position.z, -1, 1);
		
		return new Vector2(touchX, touchY);
	}

	private bool TouchButton()
	{
		if (touchType [0] == 1 || touchType [1] == 1)
		{
			return true;
		}
		return false;
	}

	private Vector2 MouseAxis()
	{
		// The mouse offset from the screen centre is divided by 400, rotated and scaled the same
		// way as a drag, and used as an absolute target whose distance from the ship is clamped to
		// -1 to 1.
		float mouseX = (Input.mousePosition.x - Screen.width / 2) / 400;
		float mouseY = (Input.mousePosition.y - Screen.height / 2) / 400;
		
		float angle = gameController.cameraRotation / 180 * 3.1415925f;
		float sin = Mathf.Sin(angle);
		float cos = Mathf.Cos(angle);
		
		float screenX = mouseX * cos - mouseY * sin;
		float screenY = mouseX * sin + mouseY * cos;
		
		mouseX = screenX * (boundary.xMax - boundary.xMin);
		mouseY = screenY * (boundary.zMax - boundary.zMin);
		
		mouseX = Mathf.Clamp(mouseX - rigidbody.position.x, -1, 1);
		mouseY = Mathf.Clamp(mouseY - rigidbody.position.z, -1, 1);
		
		return new Vector2(mouseX, mouseY);
	}
}
