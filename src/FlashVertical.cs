/*
 * Moves an object back and forth along x between two limits and draws a flickering vertical
 * lightning line through it. Update bounces the rigidbody and passes the top and bottom points,
 * height above and below it, to Flash. Flash rerolls the kinks in the 12 x offsets on separate
 * timers and spreads the points evenly from top to bottom.
 */
using UnityEngine;

public class FlashVertical : MonoBehaviour
{
	public float    size;					// lighting size
	public float    height;					// height
	public float    speed;					// movement speed
	public float    range_xMin;
	public float    range_xMax;
	public float    direction;				// initial direction                 
	public Material material;				// *material* the line (0 --> use default)
	
	private float t1, t2, t3;				// for the flicker effect
	private int anzahl = 12;				// first lines to draw - edit if you want
	private float[] pos_x = new float [12];	// x coordinates (horizontal position) - edit if you want
	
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
		float distance;
		
		if( direction > 0 ) {
			distance = range_xMax - rigidbody.position.x;
		} else {
			distance = rigidbody.position.x - range_xMin;
		}
		// Turns back once within 0.05 of the limit ahead, checking only the limit in the current
		// direction.
		if( distance < 0.05 ) {
			direction = -direction;
		}
		// Only x is driven, and the existing z velocity is kept.
		rigidbody.velocity = new Vector3 ( speed * direction, 0.0f, rigidbody.velocity.z );
		Flash( new Vector3 (rigidbody.position.x, rigidbody.position.y + height, rigidbody.position.z),
			   new Vector3 (rigidbody.position.x, rigidbody.position.y - height, rigidbody.position.z) );
	}
	
	void Flash( Vector3 pos1, Vector3 pos2 ) {
	
		Vector3 pos = pos1;
		
		if( Time.time > t1 ) {
			pos_x[4] = Random.Range( -0.5f,  0.5f );
			pos_x[3] = pos_x[4] - Random.Range(  0.1f, 0.2f) * Mathf.Sign(pos_x[4]);
			pos_x[5] = pos_x[4] - Random.Range(  0.1f, 0.2f) * Mathf.Sign(pos_x[4]);
			t1       = Time.time + Random.Range(  0.05f, 0.1f );
		}
		
		if( Time.time > t2 ) {
			pos_x[8] = Random.Range( -0.5f,  0.5f );
			pos_x[7] = pos_x[8] - Random.Range(  0.1f, 0.2f) * Mathf.Sign(pos_x[8]);
			pos_x[9] = pos_x[8] - Random.Range(  0.1f, 0.2f) * Mathf.Sign(pos_x[8]);
			t2       = Time.time + Random.Range(  0.05f, 0.1f );
		}
		
		if( Time.time > t3 ) {
			pos_x[6] = Random.Range( -0.25f, 0.25f );
			t3       = Time.time + Random.Range(  0.05f, 0.1f );
		}
		
		LineRenderer lineRenderer = GetComponent<LineRenderer>();
		
		for(int i = 0; i < anzahl; i++ ) {
			if(( i > 0 )&&( i < anzahl - 1 )) {
				// Small random jitter plus a 0.001 pull toward zero keeps the offsets drifting
				// near the center line.
				pos_x[i] += Random.Range( -0.02f, 0.02f) - Mathf.Sign(pos_x[i]) * 0.001f;
			}
			
			// Offsets are relative to pos1.x, so the bolt follows the moving object.
			pos.x = pos1.x + pos_x[i];
			lineRenderer.SetPosition(i, pos);
			pos.y += (pos2.y - pos1.y)/(anzahl-1);
			pos.z += (pos2.z - pos1.z)/(anzahl-1);
		}
	}
}
