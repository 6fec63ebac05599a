/*
 * Removes the smoke unless the stored detail level reaches detailsLevelMin and the random draw is
 * 0, e.g. one in four for randomHappening 4.
 */
using UnityEngine;

public class EngineSmokeController : MonoBehaviour {
	
	public int detailsLevelMin;
	public int randomHappening;
	
	void Start () {
		int detailsLevel =	PlayerPrefs.GetInt ("DetailsLevelAuto", 2);	
		int happening = Random.Range (0, randomHappening);
		
		if (detailsLevel < detailsLevelMin || happening > 0) {
			Destroy (gameObject); 
		}
		
	}
}
