/*
 * A persistent settings object that survives scene loads, holding login text, edition and ad
 * flags, the GUI zoom and an online update flag. Start reads the edition state from PlayerPrefs
 * and launches OnlineVersionCheck, which posts version and platform and reads the reply with
 * XmlParser. Save data is guarded by an MD5 digest over selected PlayerPrefs values:
 * CreatePrefsKey stores it, CheckPrefsKey compares it and calls ResetPrefs on a mismatch, and
 * ResetPrefs rewrites defaults and stores a fresh digest.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

public class Variables : MonoBehaviour
{
	private GameController gameController;
	
	public GameObject openIABEventManager;
	public bool admob;
	public bool goldEdition;
	
	public bool playerLoggedIn;
	public string textLogin;
	public string textPassword;
	public int imageOnlineRnd;
	
	public bool tutorial;
	public bool gamestart;
	public float zoom;
	public bool mobile;
	
	public int versionController;
	public string urlVersionController;
	public string absoluteUrl1;
    public string absoluteUrl2;
    
	void Awake ()
	{
		DontDestroyOnLoad (transform.gameObject);
		
		if (PlayerPrefs.GetInt("PlayerAutoLogin", 0) == 1)
    	{
    		// Stored credentials are loaded only when the auto-login preference is 1; otherwise
    		// both fields keep their inspector values.
    		textLogin = PlayerPrefs.GetString("PlayerLogin", string.Empty);
			textPassword = PlayerPrefs.GetString("PlayerPassword", string.Empty);
    	}
	}
	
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
		
		mobile = true;
		
		if (mobile == true)
		{
    		// -1 marks a missing key, so a details level of 1 is written only on first launch and
    		// never overrides a saved choice.
    		if (PlayerPrefs.GetInt("DetailsLevel", -1) == -1)
			{
				PlayerPrefs.SetInt("DetailsLevel", 1);
			}
		}
		
		int gold = PlayerPrefs.GetInt("GoldEdition", 0);
    	// Either the stored flag or the inspector flag enables the gold edition, which also turns
    	// admob off.
    	if (gold == 1 || goldEdition == true)
    	{
    		goldEdition = true;
    		admob = false;
    	}
    	
		Instantiate(openIABEventManager);
		StartCoroutine(OnlineVersionCheck());
	}
	
	public float CalculateZoom()
	{
		float minX = 720;
		float minY = 400;
		float minBuffer = 1.10f;
		float maxBuffer = 1.50f;
		if (mobile == true) { maxBuffer = 1.15f; }
				
		zoom = 1f;
		// Shrinks when either side is under 110% of 720x400, grows when both exceed the upper
		// buffer, and uses the tighter axis: 640x360 gives min(0.808, 0.818) = 0.808, and
		// 1920x1080 on mobile gives min(2.319, 2.348) = 2.319. Between these bounds zoom stays 1.
		if (Screen.width < minX * minBuffer || Screen.height < minY * minBuffer)
		{
			float zoomX = Screen.width / minX / minBuffer;
			float zoomY = Screen.height / minY / minBuffer;
			if (zoomX < zoomY) { zoom = zoomX; } else { zoom = zoomY; }
		}
		else if (Screen.width > minX * maxBuffer && Screen.height > minY * maxBuffer)
		{
			float zoomX = Screen.width / minX / maxBuffer;
			float zoomY = Screen.height / minY / maxBuffer;
			if (zoomX < zoomY) { zoom = zoomX; } else { zoom = zoomY; }
		}
		
		Debug.Log("Zoom: " + zoom);
		return zoom;
	}
    
	IEnumerator OnlineVersionCheck()
	{
    	WWWForm form = new WWWForm();
    	// Uses the gameController found in Start; supplying a form makes WWW send a POST.
    	form.AddField("Version", gameController.gameVersion.ToString());
    	form.AddField("Platform", GamePlatform());
    	
    	WWW download = new WWW(urlVersionController, form);
		yield return download;
		
		if (string.IsNullOrEmpty(download.error))
		{
			string inhalt;
			if (XmlParser(download.text, "VersionController", "update", out inhalt))
			{
        		int update;
           		// A non-numeric value parses to 0, so only an exact 1 sets versionController, and
           		// nothing here clears it.
           		int.TryParse(inhalt, out update);
				if (update == 1) { versionController = 1; }
			}
        	else
        	{	//	XML-Error
        		Debug.Log("XML Error: " + download.text);
        	}
		}
		else
		{	//	Download-Error
        	Debug.Log("Error downloading: " + download.error);
		}
	}
						
    public void ResetPrefs()
	{
		// These defaults equal the fallbacks in CalculatePrefsKey, so a reset save and missing
		// keys produce the same digest.
		PlayerPrefs.SetFloat("FireRateSub", 0f);
		PlayerPrefs.SetFloat("ManeuverSpeedAdd", 0f);
		PlayerPrefs.SetFloat("SchadenMulti", 1f);
		PlayerPrefs.SetFloat("ShieldDurationAdd", 0f);
		
		// AnzGames and the Level keys are reset but not hashed, so changing them never triggers a
		// reset.
		PlayerPrefs.SetInt("AnzGames", 0);
		PlayerPrefs.SetInt("EnergyAdd", 0);
		PlayerPrefs.SetInt("EnergyStore", 0);
		PlayerPrefs.SetInt("GameLevel", 1);
		PlayerPrefs.SetInt("GameLevelCounter", 0);
		PlayerPrefs.SetInt("GimmickSub", 0);
		PlayerPrefs.SetInt("Highdistance", 0);
		PlayerPrefs.SetInt("Highscore", 0);
		PlayerPrefs.SetInt("Multiplier", 1);
		PlayerPrefs.SetInt("ShipType", 1);
		PlayerPrefs.SetInt("SumEnergy", 0);
		PlayerPrefs.SetInt("SumScore", 0);
		
		PlayerPrefs.SetInt("LevelEnergyMultiplier", 0);
		PlayerPrefs.SetInt("LevelGimmickProbability", 0);
		PlayerPrefs.SetInt("LevelManeuverSpeed", 0);
		PlayerPrefs.SetInt("LevelRadiationProtection", 0);
		PlayerPrefs.SetInt("LevelScoreMultiplier", 0);
		PlayerPrefs.SetInt("LevelShieldDuration", 0);
		PlayerPrefs.SetInt("LevelShootingFrequency", 0);
		
		//	Shiptype-Status = 0
		if (PlayerPrefs.GetInt("ShipStatus", 0) != 0) { PlayerPrefs.SetInt("ShipStatus", 0); }
		
		//	Task = 0
		for (int task = 1; task <= 100; task++)
		{
			// Task keys, like ShipStatus above, are written only when non-zero, so keys never
			// created stay absent; both read as 0 either way.
			if (PlayerPrefs.GetInt("Task" + task.ToString(), 0) != 0) { PlayerPrefs.SetInt("Task" + task.ToString(), 0); }
		}
		
		// The digest is computed after all writes; storing it earlier would make the next
		// CheckPrefsKey reset again.
		CreatePrefsKey();
	}
	
	public void CreatePrefsKey()
	{
		string key = CalculatePrefsKey();
    	PlayerPrefs.SetString("PlayerPrefs", key);
	}
	
	public bool CheckPrefsKey()
	{
		string key = CalculatePrefsKey();
    	string check = PlayerPrefs.GetString("PlayerPrefs", string.Empty);
    	
    	// On first run no digest is stored, and a 32-character hex string never equals the empty
    	// string, so defaults are written; returning true tells the caller a reset happened.
    	if (key != check || PlayerPrefs.GetInt("GameLevel", 1) == 0)	// Manipulation!!! or Starter = 0
    	{
    		ResetPrefs();
    		return true;
    	}
    	
    	return false;
	}
	
	public string CalculatePrefsKey()
	{
		int cnt;
		string prefsHashBasis = string.Empty;
		
		float[] valueF = new float[4];
		valueF[0] = PlayerPrefs.GetFloat("FireRateSub", 0f);
		valueF[1] = PlayerPrefs.GetFloat("ManeuverSpeedAdd", 0f);
		valueF[2] = PlayerPrefs.GetFloat("SchadenMulti", 1f);
		valueF[3] = PlayerPrefs.GetFloat("ShieldDurationAdd", 0f);
		
		int[] valueI = new int[12];
		valueI[0] = PlayerPrefs.GetInt("EnergyAdd", 0);
		valueI[1] = PlayerPrefs.GetInt("EnergyStore", 0);
		valueI[2] = PlayerPrefs.GetInt("GameLevel", 1);
		valueI[3] = PlayerPrefs.GetInt("GameLevelCounter", 0);
		valueI[4] = PlayerPrefs.GetInt("GimmickSub", 0);
		valueI[5] = PlayerPrefs.GetInt("Highdistance", 0);
		valueI[6] = PlayerPrefs.GetInt("Highscore", 0);
		valueI[7] = PlayerPrefs.GetInt("Multiplier", 1);
		valueI[8] = PlayerPrefs.GetInt("ShipStatus", 0);
		valueI[9] = PlayerPrefs.GetInt("ShipType", 1);
		valueI[10] = PlayerPrefs.GetInt("SumEnergy", 0);
		valueI[11] = PlayerPrefs.GetInt("SumScore", 0);

		// Sized 101 so task numbers 1 to 100 index directly; slot 0 stays unused.
		int[] valueT = new int[101];
		for (int task = 1; task <= 100; task++)
		{
			valueT[task] = PlayerPrefs.GetInt("Task" + task.ToString(), 0);
		}
		
		//	Encode
		for (cnt = 0; cnt <= 3; cnt++) { prefsHashBasis += valueF[cnt].ToString(); }
		for (cnt = 0; cnt <= 11; cnt++) { prefsHashBasis += valueI[cnt].ToString(); }
		for (cnt = 1; cnt <= 100; cnt++) { prefsHashBasis += valueT[cnt].ToString(); }
    	
    	// The float, int and task values are joined in a fixed order with no separators, so
    	// adding, removing or reordering a key changes every digest and resets existing saves at
    	// their next check.
    	return CalculateMD5Hash(prefsHashBasis);
	}
	
	string CalculateMD5Hash(string originalKey)
	{
		// The 16 digest bytes become 32 lowercase hex characters.
		byte[] convBytes = Encoding.ASCII.GetBytes(originalKey);
		MD5CryptoServiceProvider md5Crypto = new MD5CryptoServiceProvider();
		byte[] cryptoHashBytes = md5Crypto.ComputeHash(convBytes);
		
		StringBuilder result = new StringBuilder();
		foreach (byte resultByte in cryptoHashBytes) { result.Append(resultByte.ToString("x2").ToLower()); }
		return result.ToString();
	}
	
	public string GamePlatform()
	{
		// Fixed platform name sent with the version check.
		return "Android";
	}  
    
    private bool XmlParser(string text, string gruppe, string element, out string inhalt)
    {
    	inhalt = string.Empty;
    	
    	// A plain string search rather than an XML parser: tags must match exactly with no
    	// attributes, and only the first group found is used.
    	int posAnfangGruppe = text.IndexOf("<" + gruppe + ">");
        int posEndeGruppe = text.IndexOf("</" + gruppe + ">");
        
        if (posAnfangGruppe >= 0 && posEndeGruppe > posAnfangGruppe)
        {
            // The search window runs from just after the opening group tag to the closing one: for
            // "<A><u>1</u></A>" with group A and element u it covers indices 3 to 10, finds the
            // tags at 3 and 7, and Substring(6, 1) returns "1".
            int posAnfangElement = text.IndexOf("<" + element + ">", posAnfangGruppe + gruppe.Length + 2, (posEndeGruppe - posAnfangGruppe - gruppe.Length - 2));
            int posEndeElement = text.IndexOf("</" + element + ">", posAnfangGruppe + gruppe.Length + 2, (posEndeGruppe - posAnfangGruppe - gruppe.Length - 2));		
    				
        	if (posAnfangElement >= 0 && posEndeElement > posAnfangElement)
			{
				inhalt = text.Substring(posAnfangElement + element.Length + 2, (posEndeElement - posAnfangElement - element.Length - 2));
				return true;
			}
		}
		
    	return false;
    }
    
}
