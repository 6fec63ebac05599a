/*
 * Shows one of thirteen timed tutorial popups with a title, body text and an optional arrow,
 * animated open and closed by scaling around the window centre. MenuInit picks the entry, takes
 * the zoom from the shared Variables component and schedules MenuClose after displayTime. OnGUI
 * then runs MenuSwitch each frame until the open animation settles, or until closing finishes,
 * when it sets menu back to -1 to hide the window. State passes only through menu, guiScale and
 * guiSwitchMode, so MenuInit must run before anything is drawn.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	private Variables variables;
	public GameObject variablesPrefab;
	
	private float[] guiSwitchTimer = new float[2];
	public float displayTime;
	public GUIStyle boxWindow;
	public GUIStyle textThin;
	public GUIStyle textJupiter;
	public Texture arrow;

	private float guiZoom;
	private Vector2 guiScale;
	private Vector2 guiPivotPoint;
	private int guiSwitchMode = 0;
	private bool guiSwitchInit = false;
	
	public TextAsset[] tutorial = new TextAsset[13];
	public TextAsset tutorialTouch;
	private int[] menuWidth = new int[]{400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400};
	private int[] menuHeight = new int[]{110, 110, 110, 110, 110, 110, 110, 110, 110, 110, 110, 110, 110};
	/// <summary>
	/// Indexed by menu together with title and tutorial, so every array needs thirteen entries; a 1
	/// in task draws the arrow beside the text.
	/// </summary>
	private int[] task = new int[]{0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0};
	
	private string[] title = new string[]{"Controller", "Asteroids", "Blue Energy", "Red Energy", "Repair Cylinder", "Bubble Shield", "Lost Diamond", "Enemy Spaceships",
		"Enemy Spaceships", "Mine Probes", "Missiles", "Alien UFO", "Ready for Lauch"};
	private int menu;
	private float menuX;
	private float menuY;

	void Start ()
	{
		GameObject variablesObject = GameObject.FindWithTag("Variables");
		if (variablesObject != null)
		{
			variables = variablesObject.GetComponent<Variables>();
		}
	
		if (variables == null)
		{
    		// Falls back to a new instance of the prefab when no object carries the tag, so
    		// InitSize has a Variables component to ask for the zoom.
    		GameObject go = Instantiate(variablesPrefab) as GameObject;
    		variables = go.GetComponent<Variables>();
    	}
    	
    	tutorial[0] = tutorialTouch;
    	menu = -1;
    	menuX = 100f;
    	menuY = 10f;
	}
    
    private void InitSize()
	{
		guiZoom = variables.CalculateZoom();
		// The pivot is the unscaled window centre; integer halves give 200 and 55 for every entry,
		// so (300, 65) with the start values. Scale begins near zero so the window grows from a
		// point.
		guiPivotPoint = new Vector2(menuX + (menuWidth[menu] / 2), menuY + (menuHeight[menu] / 2));
		guiScale = new Vector2(0.001f, 0.001f);
	}

    void OnGUI()
    {
        if (menu >= 0)
        {
        	if (guiSwitchMode > 0)
			{
				MenuSwitch();
				if (guiSwitchMode == 3) { menu = -1; }
			}
			
			GUIUtility.ScaleAroundPivot(guiScale, guiPivotPoint);
		
			if (menu >= 0) { MenuWindow(); }
        }
    }
    
    void MenuWindow()
	{
		float width = menuWidth[menu];
		float height = menuHeight[menu];
		// Shifts the window by half its growth: with width 400 and zoom 1.5, posX = 100 + (600 -
		// 400) / 2 = 200.
		float posX = menuX + ((width * guiZoom) - width)/2;
		float posY = menuY + ((height * guiZoom) - height)/2;
	
		// Background
		Rect r = new Rect(posX, posY, width, height);
		GUI.Box(r, string.Empty, boxWindow);
	
		// Start a group for the texts
		GUI.BeginGroup(r);
		
		GUI.Label(new Rect(16, 4, width - 32, 16), title[menu], textJupiter);
		GUI.Label(new Rect(16, 38, width - 32, height - 40), tutorial[menu].text, textThin);
		if (task[menu] == 1) { GUI.DrawTexture(new Rect(16, 83, 16, 16), arrow); }
		
		// End the group.
		GUI.EndGroup();
	}
	
	public void MenuInit(int tutorial)
    {
    	menu = tutorial;
    	InitSize();
    	guiSwitchInit = true;
		guiSwitchMode = 1;
		// Cancelling first restarts the display timer when a new popup replaces one still showing,
		// so the older close does not cut the new one short.
		CancelInvoke("MenuClose");
		Invoke("MenuClose", displayTime);
    }
    
    void MenuClose()
	{
		guiSwitchInit = true;
		guiSwitchMode = 2;
	}
	
	void MenuSwitch()
	{
		if (guiSwitchInit)
		{
			// Timers are set on the first GUI pass after MenuInit or MenuClose; the 0.55 s mark
			// ends the animation and the 0.2 s mark delays the second axis.
			guiSwitchTimer[0] = Time.time + 0.55f;
			guiSwitchTimer[1] = Time.time + 0.2f;
			
			guiSwitchInit = false; audio.Play();
		}
	
		else if (guiSwitchMode == 1)
		{
			// Each axis grows by three zoom units per second, reaching guiZoom in about a third of
			// a second; x opens first and y follows after 0.2 s.
			guiScale.x += ((Time.deltaTime * 3) * guiZoom);
			if (guiScale.x > guiZoom) { guiScale.x = guiZoom; }
			if (Time.time > guiSwitchTimer[1])
			{
				guiScale.y += ((Time.deltaTime * 3) * guiZoom);
				if (guiScale.y > guiZoom) { guiScale.y = guiZoom; }
			}
			
			if (Time.time > guiSwitchTimer[0]) { guiScale.x = guiZoom; guiScale.y = guiZoom; guiSwitchMode = 0; }
		}
		
		else if (guiSwitchMode == 2)
		{
			// Closing mirrors opening: y collapses first and x after 0.2 s, each floored at 0.005;
			// mode 3 then makes OnGUI clear menu.
			guiScale.y -= ((Time.deltaTime * 3) * guiZoom);
			if (guiScale.y < 0.005f) { guiScale.y = 0.005f; }
			if (Time.time > guiSwitchTimer[1])
			{
				guiScale.x -= ((Time.deltaTime * 3) * guiZoom);
				if (guiScale.x < 0.005f) { guiScale.x = 0.005f; }
			}
			
			if (Time.time > guiSwitchTimer[0]) { guiSwitchMode = 3; }
		}
	}
	
}
