/*
 * Draws a flickering 12-point lightning line between two points on either side of a ship,
 * following the ship's position and tilt each frame. Start builds the LineRenderer and then
 * deactivates the object, so the bolt only appears when other code activates it again. OnEnable
 * then draws one frame at once and plays the sounds.
 */
using UnityEngine;

public class FlashShip : MonoBehaviour
{
	public GameObject ship;					// attach 1st start object
	public GameObject flashLight;			// optional light object whose sound plays too
	public float      size;					// lighting size
	public Material   material;				// *material* the line (0 --> use default)

	private float t1, t2, t3, t4, t5;			// for the flicker effect
	private float pos_z1 = 0;
	private float pos_z2 = 0;
	private int anzahl = 12;			// lines to draw - edit if you want
	private float[] pos_y = new float [12];	// y coordinates - edit if you want
	/// <summary>
	/// Set during setup so OnEnable does nothing on the first activation, which runs before Start.
	/// </summary>
	private bool init;
	
	void Start() {
		LineRenderer lineRenderer = gameObject.AddComponent<LineRenderer>();
		
		lineRenderer.material = material;
		lineRenderer.SetWidth(size, size);
		lineRenderer.SetVertexCount(anzahl);
		init = true;

		t1 = Time.time;
		t2 = Time.time + 0.25f;
		t3 = Time.time + 0.75f;
		t4 = Time.time + 0.5f;
		t5 = Time.time + 0.5f;
		
		pos_z1 = 0f;
		pos_z2 = 0f;
		
		gameObject.SetActive(false);
	}
	
	void Update() {
		// The z component of the rotation quaternion raises one end and lowers the other, so the
		// bolt tilts with the ship.
		float height = ship.rigidbody.rotation.z;
		Vector3 pos_base = ship.rigidbody.position;
		Vector3 pos1 = pos_base + new Vector3(-0.75f, 0.2f - height, pos_z1);
		Vector3 pos2 = pos_base + new Vector3( 0.75f, 0.2f + height, pos_z2);
		Vector3 pos = pos1;
		
		if( Time.time > t1 ) {
			pos_y[4] = Random.Range( -0.25f,  0.25f );
			pos_y[3] = pos_y[4] - Random.Range(  0.05f, 0.1f) * Mathf.Sign(pos_y[4]);
			pos_y[5] = pos_y[4] - Random.Range(  0.05f, 0.1f) * Mathf.Sign(pos_y[4]);
			t1       = Time.time + Random.Range(  0.05f, 0.1f );
		}
		
		if( Time.time > t2 ) {
			pos_y[8] = Random.Range( -0.25f,  0.25f );
			pos_y[7] = pos_y[8] - Random.Range(  0.05f, 0.1f) * Mathf.Sign(pos_y[8]);
			pos_y[9] = pos_y[8] - Random.Range(  0.05f, 0.1f) * Mathf.Sign(pos_y[8]);
			t2       = Time.time + Random.Range(  0.05f, 0.1f );
		}
		
		if( Time.time > t3 ) {
			pos_y[6] = Random.Range( -0.125f, 0.125f );
			t3       = Time.time + Random.Range(  0.05f, 0.1f );
		}
		
		// The delay can come out negative, which puts the next change in the past, so the
		// following frame changes the end depth again.
		if( Time.time > t4 ) {
			pos_z1 = Random.Range( -0.6f, 0.2f );
			t4 = Time.time + Random.Range(  -0.25f, 0.25f );
		}
		
		if( Time.time > t5 ) {
			pos_z2 = Random.Range( -0.6f, 0.2f );
			t5 = Time.time + Random.Range(  -0.25f, 0.25f );
		}
		
		LineRenderer lineRenderer = GetComponent<LineRenderer>();
		
		// Each step moves x and z by one eleventh of the span, for example 1.5 / 11 ≈ 0.136 in x,
		// so the last point lands on pos2. The endpoints 0 and 11 are never jittered.
		for(int i = 0; i < anzahl; i++ ) {
			if(( i > 0 )&&( i < anzahl - 1 )) {
				pos_y[i] += Random.Range( -0.01f, 0.01f) - Mathf.Sign(pos_y[i]) * 0.001f;
			}
			
			// Adds a straight base line from pos1.y to pos2.y on top of the offsets.
			pos.y = pos_y[i] - pos1.y * (i-anzahl+1) / (anzahl-1) + pos2.y * i / (anzahl-1);
			lineRenderer.SetPosition(i, pos);
			pos.x += (pos2.x - pos1.x)/(anzahl-1);
			pos.z += (pos2.z - pos1.z)/(anzahl-1);
		}
	}

	void OnEnable() {
		if( init ) {
			Update();
			
			if( audio ) {
				audio.Play();
			}
			if( flashLight ) {
				flashLight.audio.Play();
			}
		}
	}
}
