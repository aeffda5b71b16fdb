/*
 * Draws a debug overlay with Unity's immediate-mode GUI: buttons to cycle a mock UI mode, plus
 * toggles for a grid centred on the screen and for black bars outside a 4:3 area. The mode is a
 * static field shared by every instance. Each frame, Update turns uiMockRoot on or off from that
 * mode, and the UI( button also sets Director.instance.isDisplayGUI. All drawing is scaled so the
 * screen is 480 units tall.
 */
using UnityEngine;
using System;

public class _3DLive : MonoBehaviour {
	public static bool charaHotSwapEnable = true;
	/// <summary>
	/// Created on first use and then reused. Tinting GUI.color lets this one white pixel draw both
	/// the grid lines and the black bars.
	/// </summary>
	private Texture2D texWhite{
		get
		{

			if( _texWhilte == null)
			{
				_texWhilte = new Texture2D(1,1);
				_texWhilte.SetPixel(0,0,Color.white);
				_texWhilte.Apply();
			}
			
			return _texWhilte;
			
		}
	}
	
	public enum MockUIMode
	{
		EnableAll,
		DisableMock,
		DisableMenu,
		DisableAll,

	}

	public static MockUIMode _uiDisplayStatus;
	
	public GameObject uiMockRoot ;
	
	private bool _isDisplayGrid;
	private bool _isDisplaySafeArea;
	private Texture2D _texWhilte;
	
	public int _gridInterval =100;
	
	private void SetNextMockStatus()
	{
		// Advances one mode and wraps by the enum's member count: DisableAll (3) plus one is 4,
		// and 4 mod 4 gives EnableAll.
		_uiDisplayStatus =  (MockUIMode)(((int)_uiDisplayStatus +1 )% Enum.GetNames(typeof(MockUIMode)).Length);
	}
	
	void OnDestroy()
	{
		string[] destroys = new string[]{
			"CriWareErrorHandler",
			"CriWareLibraryInitializer",
		};
		foreach(var d in destroys)
		{
			GameObject g = GameObject.Find(d);
			
			if( g != null)
			{
				Destroy(g.gameObject);
			}
		}
	}
	
	void Start() {
		// Running Update once here applies the current mode to uiMockRoot as soon as the object
		// starts.
		Update();
  	}
  	
  	void Update()
  	{
  		if( uiMockRoot != null)
  		{
  			if( _uiDisplayStatus == MockUIMode.EnableAll  || _uiDisplayStatus == MockUIMode.DisableMenu)
  			{
  				uiMockRoot.SetActive(true);
  			}
  			else
  			{
  				uiMockRoot.SetActive(false);
  				
  			}
  			
  		}
  		
  	}
  	
	void OnGUI () 
	{
		if( Director.instance == null)
		{
			return;
		}
		
		Matrix4x4 baseMatrix = GUI.matrix;
		
		// At 1080 pixels high, scale is 2.25 and invert is about 0.444, so a 1920-pixel-wide
		// screen becomes about 853 units wide and spaceArea about 683.
		float scale = (float)Screen.height/480f;
		Matrix4x4 modifyMatrix = Matrix4x4.Scale(new Vector3(scale, scale, 1f));
		float invert = 1/scale;
		
		int buttonAreaWidth = 85;		
		float spaceArea = Screen.width*invert - buttonAreaWidth - 85;
		
		GUILayoutOption buttonWidth = GUILayout.Width(80);
		
		GUILayoutOption buttonHeight = GUILayout.Height(40);
		
		
		// Prepends the scale so every later GUI call works in the 480-unit space; baseMatrix is
		// restored at the end.
		GUI.matrix = modifyMatrix*GUI.matrix;
		if( _isDisplayGrid)
		{
			int numLine = _gridInterval;
			Vector2 screenCenter = new Vector2( Screen.width*0.5f*invert,Screen.height*0.5f*invert);
			float horizonCount = (float)numLine*invert;
			int LE = Mathf.FloorToInt(screenCenter.x/horizonCount);
			Rect drawArea = new Rect(screenCenter.x,0,1,Screen.height);
			GUI.DrawTexture(drawArea,texWhite);
			for(int i =0;i<LE;i++)
			{
				drawArea.x = screenCenter.x - ((float)numLine*(i+1));
				GUI.DrawTexture(drawArea,texWhite);
				drawArea.x = screenCenter.x + ((float)numLine*(i+1));
				GUI.DrawTexture(drawArea,texWhite);
			}
			
			 LE = Mathf.FloorToInt(screenCenter.y/horizonCount);
			 
			drawArea.Set(0,screenCenter.y,Screen.width,1);
			GUI.DrawTexture(drawArea,texWhite);
			for(int i =0;i<LE;i++)
			{
				drawArea.y = screenCenter.y - ((float)numLine*(i+1));
				GUI.DrawTexture(drawArea,texWhite);
				drawArea.y = screenCenter.y + ((float)numLine*(i+1));
				GUI.DrawTexture(drawArea,texWhite);
			}
			
			
		}
		if( _isDisplaySafeArea)
		{
			Vector2 screenCenter = new Vector2( Screen.width*0.5f*invert,Screen.height*0.5f*invert);
			
			// The band is the screen height times 4/3. At 1920x1080 it is 640 units wide, which
			// leaves a bar about 107 units wide on the left.
			float safeWidth = Screen.height* 1.33333334f*invert;
			Rect sizeCenter = new Rect(screenCenter.x - (safeWidth*0.5f),0,safeWidth,screenCenter.y*2); 

			Rect darkZone = new Rect();

			Color defColor = GUI.color;
			GUI.color = new Color(0,0,0);
			darkZone.Set(0,0,screenCenter.x - sizeCenter.width*0.5f,screenCenter.y*2);
			GUI.DrawTexture(darkZone,texWhite,ScaleMode.StretchToFill,false);
			
			darkZone.Set(screenCenter.x + sizeCenter.width*0.5f,0,Screen.width - (screenCenter.x + sizeCenter.width*0.5f),screenCenter.y*2);
			GUI.DrawTexture(darkZone,texWhite,ScaleMode.StretchToFill,false);

			GUI.color = defColor;

		}
		
		GUILayout.BeginHorizontal();
			GUILayout.Space(buttonAreaWidth + spaceArea +30);
			if(GUILayout.Button("UI(" + (int)_uiDisplayStatus,GUILayout.Width(60),GUILayout.Height(32)))
			{
				SetNextMockStatus();

				// EnableAll and DisableMock keep the director's GUI shown. DisableMenu and
				// DisableAll hide it, which makes this method return below before the other
				// buttons are drawn.
				switch(_uiDisplayStatus)
				{
				case MockUIMode.EnableAll:
				case MockUIMode.DisableMock:
					Director.instance.isDisplayGUI = true;
					break;
				case MockUIMode.DisableMenu:
				case MockUIMode.DisableAll:
					Director.instance.isDisplayGUI = false;
					break;
				}
				
			}
		GUILayout.EndHorizontal();
		if( Director.instance.isDisplayGUI == false)
		{
			return;
		}
		
		
		GUILayout.Space(100);
		GUILayout.BeginHorizontal();
			GUILayout.Space(buttonAreaWidth);
				GUILayout.Space(spaceArea);

			GUILayout.BeginVertical();
				if(GUILayout.Button("MockUI",buttonWidth,	buttonHeight))
				{
					// Unlike the UI( button, this only advances the mode and leaves
					// Director.instance.isDisplayGUI unchanged.
					SetNextMockStatus();
					
				}
				if(GUILayout.Button( _isDisplayGrid ? "Grid(1" : "Grid(0",buttonWidth,buttonHeight))
				{
					_isDisplayGrid = !_isDisplayGrid;
					
				}
				
				if(GUILayout.Button(_isDisplaySafeArea ? "SafeA(1" : "SafeA(0",buttonWidth,buttonHeight))
				{
					_isDisplaySafeArea = !_isDisplaySafeArea;
					
				}
			GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
		
		GUI.matrix = baseMatrix;
		
	}

}
