using UnityEngine;

/// <summary>
/// Draws a flickering bolt between point1 and point2; with neither set and hyperFlash on, it waits
/// for the player to come within range, then bolts to the player and grants triple fire.
/// </summary>
public class FlashHorizontal : MonoBehaviour
{
	public GameObject point1;			// attach 1st start object, or leave blank to use the player
	public GameObject point2;			// attach 2nd start object, or leave blank to use the player
	public bool       hyperFlash;		// active a flash, that can move
	public float      hyperFlashMaxDistance;
	public float      size;				// lighting size
	public Material   material;			// *material* the line (0 --> use default)
	
	private float t1, t2, t3;			// for the flicker effect
	private int anzahl = 12;			// lines to draw - edit if you want
	private float[] pos_y = new float [12];	// y coordinates - edit if you want
	
	private PlayerController playerController;
	
	void Start() {
		LineRenderer lineRenderer = gameObject.AddComponent<LineRenderer>();
		
		lineRenderer.material = material;
		lineRenderer.SetWidth(size, size);
		lineRenderer.SetVertexCount(anzahl);

		t1 = Time.time;
		t2 = Time.time + 0.25f;
		t3 = Time.time + 0.75f;
	}
	
	void Update() {
		if( point1 && point2 ) {
			Vector3 pos1 = point1.rigidbody.position;
			Vector3 pos2 = point2.rigidbody.position;
			Vector3 pos = pos1;
			
			// Three timers reshape the bolt independently; each fires again 0.05 to 0.1 seconds
			// after it last fired.
			if( Time.time > t1 ) {
				pos_y[4] = Random.Range( -0.5f,  0.5f );
				// Neighbours 3 and 5 sit 0.1 to 0.2 closer to zero than the peak at 4, so the bend
				// forms a pointed kink.
				pos_y[3] = pos_y[4] - Random.Range(  0.1f, 0.2f) * Mathf.Sign(pos_y[4]);
				pos_y[5] = pos_y[4] - Random.Range(  0.1f, 0.2f) * Mathf.Sign(pos_y[4]);
				t1       = Time.time + Random.Range(  0.05f, 0.1f );
			}
			
			if( Time.time > t2 ) {
				pos_y[8] = Random.Range( -0.5f,  0.5f );
				pos_y[7] = pos_y[8] - Random.Range(  0.1f, 0.2f) * Mathf.Sign(pos_y[8]);
				pos_y[9] = pos_y[8] - Random.Range(  0.1f, 0.2f) * Mathf.Sign(pos_y[8]);
				t2       = Time.time + Random.Range(  0.05f, 0.1f );
			}
			
			if( Time.time > t3 ) {
				pos_y[6] = Random.Range( -0.25f, 0.25f );
				t3       = Time.time + Random.Range(  0.05f, 0.1f );
			}

			LineRenderer lineRenderer = GetComponent<LineRenderer>();
			
			for(int i = 0; i < anzahl; i++ ) {
				// End points stay fixed; inner points jitter by up to 0.02 and drift 0.001 per
				// frame toward zero.
				if(( i > 0 )&&( i < anzahl - 1 )) {
					pos_y[i] += Random.Range( -0.02f, 0.02f) - Mathf.Sign(pos_y[i]) * 0.001f;
				}
				
				// Y comes from the offsets alone, not from the end objects, so the bolt stays in a
				// horizontal band near y = 0.
				pos.y = pos_y[i];
				lineRenderer.SetPosition(i, pos);
				// Steps evenly from pos1 toward pos2; with 12 points, 11 steps cover the full
				// distance.
				pos.x += (pos2.x - pos1.x)/(anzahl-1);
				pos.z += (pos2.z - pos1.z)/(anzahl-1);
			}
		}
		else if( hyperFlash ) {
			HyperFlash();
		}
		else {
			Destroy(gameObject);
		}
	}
	
	void HyperFlash() {
		float distance;
		var player = GameObject.FindWithTag("Player");
		if (player != null) playerController = player.GetComponent<PlayerController>();
		if (player == null || playerController == null) {
			Debug.Log ("Cannot find 'PlayerController' script");
			Destroy(gameObject);
		}
		else {
			Debug.Log ("Hyper Flash");
			// With neither point set, the flash itself must come within range of the player.
			distance = Vector3.Distance( transform.position, player.transform.position );
			if( point1 ) {
				// When both points are set, only the point2 distance counts, since it overwrites
				// the point1 result.
				distance = Vector3.Distance( point1.rigidbody.position, player.rigidbody.position );
			}
			if( point2 ) {
				distance = Vector3.Distance( point2.rigidbody.position, player.rigidbody.position );
			}
			
			if( distance < hyperFlashMaxDistance ) {
				// Cleared so later frames draw the bolt through the first branch rather than
				// testing range again.
				hyperFlash = false;
				if( !point1 ) {
					point1 = player;
				}
				
				if( !point2 ) {
					point2 = player;
				}
				
				playerController.TripleFireStart();
				
				// Collider is turned off so the pickup cannot trigger again during its 0.5 second
				// display.
				collider.enabled = false;
				Destroy(gameObject, 0.5f);
			}
		}
	}
}
