/*
 * Shows one of 13 tooltip windows, chosen through MenuInit. OnGUI grows the window from a
 * near-zero scale around its centre, width first and height 0.2 seconds later. The window holds
 * for displayTime, then shrinks height first and width after, and hides 0.55 seconds later. The
 * zoom comes from a Variables object, which is found by tag or created from the prefab.
 */
using UnityEngine;

public class Tooltip : MonoBehaviour
{
	private Variables variables;
	public GameObject variablesPrefab;

	public TextAsset[] tooltip = new TextAsset[13];
	
	/// <summary>
	/// These arrays and title are indexed by menu, and each has 13 entries; a task value of 1 draws
	/// the arrow.
	/// </summary>
	private int[] menuWidth = new int[]{ 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400 };
	private int[] menuHeight = new int[]{ 110, 110, 110, 110, 110, 110, 110, 110, 110, 110, 110, 110, 110 };

	private int[] task = new int[]{ 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0 };

	private string[] title = new string[]{"Controller", "Asteroids", "Blue Energy", "Red Energy", "Repair Cylinder", 
		"Bubble Shield", "Lost Diamond", "Enemy Spaceships", "Enemy Spaceships", "Mine Probes", "Missiles", "Alien UFO", "Ready for Lauch"};
	
	public float displayTime;
	public GUIStyle boxWindow;
	public GUIStyle textThin;
	public GUIStyle textJupiter;
	public Texture arrow;
	
	private float guiZoom;
	private Vector2 guiScale;
	private Vector2 guiPivotPoint;
	
	private float[] guiSwitchTimer = new float[2];
	private int guiSwitchMode;
	private bool guiSwitchInit;
	
	private int menu;
	private float menuX;
	private float menuY;
	
	private void Start ()
	{
		GameObject variablesObject = GameObject.FindWithTag ("Variables");
		if (variablesObject != null)
		{
			variables = variablesObject.GetComponent <Variables>();
		}
		if (variables == null)
		{
			variablesObject = Instantiate (variablesPrefab) as GameObject;
			variables = variablesObject.GetComponent <Variables>();
		}
		
		// A menu value of -1 means no tooltip is shown.
		menu = -1;
		menuX = 100;
		menuY = 10;
	}

	private void InitSize()
	{
		guiZoom = variables.CalculateZoom ();
		// The pivot sits at the window centre, so scaling grows and shrinks from the middle.
		guiPivotPoint = new Vector2(menuX + menuWidth[menu] / 2f, menuY + menuHeight[menu] / 2f);
		guiScale = new Vector2(0.001f, 0.001f);
	}
	
	private void OnGUI()
	{
		if (menu >= 0)
		{
			if(guiSwitchMode > 0)
			{
				MenuSwitch();
				
				// MenuSwitch sets mode 3 when the closing animation ends, which hides the window.
				if(guiSwitchMode == 3)
				{
					menu = -1;
				}
			}
			
			GUIUtility.ScaleAroundPivot (guiScale, guiPivotPoint);
			
			// This is checked again because the window may have closed just above.
			if (menu >= 0)
			{
				MenuWindow();
			}
		}
	}
	
	private void MenuWindow()
	{
		float menuSizeX = menuWidth[menu];
		float menuSizeY = menuHeight[menu];
		
		// For example, with width 400 and zoom 1.5 the window is drawn 100 units to the right of
		// menuX.
		float menuPositionX = menuX + (menuSizeX * guiZoom - menuSizeX) / 2;
		float menuPositionY = menuY + (menuSizeY * guiZoom - menuSizeY) / 2;
		
		Rect menuRect = new Rect (menuPositionX, menuPositionY, menuSizeX, menuSizeY);
		
		GUI.Box (menuRect, string.Empty, boxWindow);		
		GUI.BeginGroup (menuRect);
		
		GUI.Label (new Rect (16, 4, menuSizeX - 32, 16), title[menu], textJupiter);
		GUI.Label (new Rect (16, 38, menuSizeX - 32, menuSizeY - 40), tooltip[menu].text, textThin);

		if (task [menu] == 1)
		{
			GUI.DrawTexture (new Rect (16, 83, 16, 16), arrow);	
		}

		GUI.EndGroup ();
	}
	
	public void MenuInit(int tooltip)
	{
		menu = tooltip;
		
		InitSize();
		guiSwitchInit = true;
		guiSwitchMode = 1;
		
		// Calling again while a tooltip is showing restarts its display time.
		CancelInvoke ("MenuClose");
		Invoke ("MenuClose", displayTime);
	}
	
	private void MenuClose()
	{
		guiSwitchInit = true;
		guiSwitchMode = 2;
	}
	
	private void MenuSwitch()
	{
		// The first call after an open or close records the end time at 0.55 seconds and the
		// second-axis delay at 0.2 seconds, then plays the sound.
		if (guiSwitchInit)
		{
			guiSwitchTimer[0] = Time.time + 0.55f;
			guiSwitchTimer[1] = Time.time + 0.20f;
			guiSwitchInit = false;
			audio.Play();
		}
		else if (guiSwitchMode == 1)
		{
			// Growth is 3 times zoom per second, so an axis reaches full size in about a third of
			// a second.
			guiScale.x += Time.deltaTime * 3 * guiZoom;
			if (guiScale.x > guiZoom)
			{
				guiScale.x = guiZoom;
			}
			
			if (Time.time > guiSwitchTimer[1])
			{
				guiScale.y += Time.deltaTime * 3 * guiZoom;
				if (guiScale.y > guiZoom)
				{
					guiScale.y = guiZoom;
				}
			}
			
			// After 0.55 seconds both axes snap to full size, and mode 0 stops the animation.
			if (Time.time > guiSwitchTimer[0])
			{
				guiScale.x = guiZoom;
				guiScale.y = guiZoom;
				guiSwitchMode = 0;
			}
		}
		else if (guiSwitchMode == 2)
		{
			guiScale.y -= Time.deltaTime * 3 * guiZoom;
			// Closing shrinks the height first, never below 0.005.
			if (guiScale.y < 0.005f)
			{
				guiScale.y =  0.005f;
			}
			
			if (Time.time > guiSwitchTimer[1])
			{
				guiScale.x -= Time.deltaTime * 3 * guiZoom;
				if (guiScale.x < 0.005f)
				{
					guiScale.x =  0.005f;
				}
			}
			
			if (Time.time > guiSwitchTimer[0])
			{
				guiSwitchMode = 3;
			}
		}
	}
}
